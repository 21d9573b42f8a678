using UnityGameFramework.Runtime;

namespace ValneVio
{
    public static class EntityExtension
    {
        // Entity serial ids count down from -1, so they never meet a data table id.
        private static int s_SerialId = 0;

        public static int GenerateSerialId(this EntityComponent entityComponent)
        {
            return --s_SerialId;
        }

        public static void ShowAsteroid(this EntityComponent entityComponent, AsteroidData data)
        {
            DRAsteroid drAsteroid = GameEntry.DataTable.GetDataTable<DRAsteroid>().GetDataRow(data.TypeId);
            entityComponent.ShowEntity(data.Id, drAsteroid.AssetName, "Asteroid", data);
        }
    }
}
