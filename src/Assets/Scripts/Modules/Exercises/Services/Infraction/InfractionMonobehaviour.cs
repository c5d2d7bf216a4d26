using System;
using UnityEngine;

// The project's infraction detectors: each infraction (a component under the exercise's infractions object) knows
// its id and category, is initialized by InfractionService, reports whether it is being infringed right now, and
// raises OnInfraction (counting the events) each time it fires.
namespace TellaDor.Services.Infraction
{
    public interface IInfraction
    {
        event Action<IInfraction> OnInfraction;

        InfractionId infractionId { get; }
        Category Category { get; }
        int EventCount { get; }

        void Init();
        bool IsInfringing();
        void Dispose();
    }

    public abstract class InfractionMonobehaviour : MonoBehaviour, IInfraction
    {
        [SerializeField]
        private InfractionId _infractionId;

        [SerializeField]
        private Category _category = Category.Infraction;

        protected bool _initialized;

        public event Action<IInfraction> OnInfraction;

        public InfractionId infractionId { get { return _infractionId; } }

        public Category Category { get { return _category; } }

        public int EventCount { get; private set; }

        public abstract void Init();

        public abstract bool IsInfringing();

        public virtual void Dispose()
        {
            _initialized = false;
            enabled = false;
            OnInfraction = null;
        }

        protected void FireInfractionEvent()
        {
            EventCount++;
            if (OnInfraction != null)
                OnInfraction(this);
        }
    }
}
