using UnityGameFramework.Runtime;

namespace ValneVio
{
    /// <summary>
    /// Base of the game's UGUI forms; the framework calls OnInit, OnOpen, OnClose and OnUpdate.
    /// </summary>
    public abstract class UGuiForm : UIFormLogic
    {
    }
}
