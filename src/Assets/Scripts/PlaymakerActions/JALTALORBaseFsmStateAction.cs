using TellaDor.Services;
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// This is a base class for all JALTALOR playmaker actions that need to inject services
    /// </summary>
    public abstract class JALTALORBaseFsmStateAction : FsmStateAction
    {
        #region Public Methods

        public abstract void ResolveDependencies();
 
        #endregion
    }
}
