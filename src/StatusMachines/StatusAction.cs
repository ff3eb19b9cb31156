/*
 * Serializable base for state-machine actions: it holds the owning object and machine and offers
 * empty lifecycle hooks to override.
 */
using UnityEngine;

namespace StatusMachines
{
    [System.Serializable]
    public class StatusAction
    {
        public GameObject GO;
        public StatusMachine statusMachine;


        public virtual void OnAwake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
    }
}
