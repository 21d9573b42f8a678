// Stand-in for UnityGameFramework's EntityComponent: shows entities as objects under the component, by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, Entity> m_Entities = new Dictionary<int, Entity>();

        /// <summary>
        /// Makes an object named after the asset, under this component, carrying an Entity.
        /// </summary>
        public void ShowEntity(int entityId, string entityAssetName, string entityGroupName, object userData)
        {
            if (HasEntity(entityId))
            {
                throw new InvalidOperationException("Entity id '" + entityId + "' already exists.");
            }

            GameObject entityObject = new GameObject(entityAssetName);
            entityObject.transform.SetParent(transform, false);
            Entity entity = entityObject.AddComponent<Entity>();
            entity.Set(entityId, entityAssetName, entityGroupName, userData);
            m_Entities[entityId] = entity;
        }

        public bool HasEntity(int entityId)
        {
            return GetEntity(entityId) != null;
        }

        /// <summary>
        /// The shown entity with this id, or null.
        /// </summary>
        public Entity GetEntity(int entityId)
        {
            Entity entity;
            return m_Entities.TryGetValue(entityId, out entity) && entity != null ? entity : null;
        }

        public Entity[] GetAllLoadedEntities()
        {
            List<Entity> entities = new List<Entity>();
            foreach (Entity entity in m_Entities.Values)
            {
                if (entity != null)
                {
                    entities.Add(entity);
                }
            }

            return entities.ToArray();
        }
    }
}
