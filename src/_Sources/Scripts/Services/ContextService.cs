/*
 * Holds the per-exercise context: the student and instructor, a name-to-object variable store, the
 * exercise parameters with an editable copy, statistics, and the current configuration and
 * simulator info. ValidateParameters takes a non-empty parameter set as the original, makes a
 * separate copy for editing, sets the valid flag and raises OnExerciseParametersValidated. Clear
 * resets the people and empties the collections in place for the next exercise.
 * GlobalInitialization only marks the service ready and raises OnServiceReady; OnServiceFailed is
 * not raised in this class.
 */
using System;
using System.Collections.Generic;
using Sprache;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class ContextService : IContextService
    {
        private Dictionary<string, object> _variables;

        public event ServiceInitializationFailed OnServiceFailed;
        public event ServiceReady OnServiceReady;
        public event Action OnExerciseParametersValidated;

        [Inject] public IInstructor CurrentInstructor { get; private set; }

        [Inject] public IStudent CurrentStudent { get; private set; }

        private Dictionary<string, string> _CurrentExerciseParameteres;

        /// <summary>
        /// Created empty on first read when unset. The private setter also replaces the modified
        /// dictionary with a fresh copy of the new value, so later edits to
        /// ModifiedExerciseParameteres leave the original's contents unchanged.
        /// </summary>
        public Dictionary<string, string> OriginalExerciseParameteres
        {
            get
            {
                if (_CurrentExerciseParameteres == null)
                    _CurrentExerciseParameteres = new Dictionary<string, string>();
                return _CurrentExerciseParameteres;
            }
            private set
            {
                _CurrentExerciseParameteres = value;
                _ModifiedExerciseParameteres = new Dictionary<string, string>(_CurrentExerciseParameteres);
            }
        }


        private Dictionary<string, string> _ModifiedExerciseParameteres;

        public Dictionary<string, string> ModifiedExerciseParameteres
        {
            get
            {
                if (_ModifiedExerciseParameteres == null)
                    _ModifiedExerciseParameteres = new Dictionary<string, string>();
                return _ModifiedExerciseParameteres;
            }
            set { _ModifiedExerciseParameteres = value; }
        }

        private Dictionary<string, string> _CurrentExerciseStatistics;

        public Dictionary<string, string> CurrentExerciseStatistics
        {
            get
            {
                if (_CurrentExerciseStatistics == null)
                    _CurrentExerciseStatistics = new Dictionary<string, string>();
                return _CurrentExerciseStatistics;
            }
            set { _CurrentExerciseStatistics = value; }
        }

        private string _XmlStatistics;

        public string XmlStatistics
        {
            get { return _XmlStatistics; }
            set { _XmlStatistics = value; }
        }

        private bool parametersValidated = false;

        public bool ExerciseParametersAreValid()
        {
            return (parametersValidated);
        }

        /// <summary>
        /// An empty set returns early and leaves the flag and stored parameters as they were. The
        /// caller's dictionary is kept by reference, so a later Clear empties that same dictionary.
        /// </summary>
        public void ValidateParameters(Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
                return;

            OriginalExerciseParameteres = parameters;
            parametersValidated = true;

            if (ObjectUtil.IsNotNull(OnExerciseParametersValidated))
                OnExerciseParametersValidated();
        }

        private IExerciseConfiguration _CurrentExerciseConfiguration;
        public IExerciseConfiguration CurrentExerciseConfiguration
        {
            get { return _CurrentExerciseConfiguration; }
            set { _CurrentExerciseConfiguration = value; }
        }

        private SimulatorInfo _CurrentSimulatorInfo;
        public SimulatorInfo CurrentSimulatorInfo
        {
            get { return _CurrentSimulatorInfo; }
            set { _CurrentSimulatorInfo = value; }
        }
        

        /// <summary>
        /// Returns the namespace-qualified type name; subclasses may override it.
        /// </summary>
        public virtual string ServiceName
        {
            get { return this.GetType().ToString(); }
        }

        protected bool m_IsServiceReady;
        public bool IsServiceReady
        {
            get { return m_IsServiceReady; }
            protected set { m_IsServiceReady = value; }
        }


        /// <summary>
        /// The instructor is optional and may be null, which is why Clear checks both people for
        /// null.
        /// </summary>
        public ContextService(IStudent student, [InjectOptional] IInstructor instructor)
        {
            this._variables = new Dictionary<string, object>();

            CurrentStudent = student;
            CurrentInstructor = instructor;
        }

        /// <summary>
        /// Dictionaries are emptied rather than replaced, so references handed out earlier also see
        /// them empty. XmlStatistics, the configuration, the simulator info and the ready flag are
        /// left as they were.
        /// </summary>
        public void Clear()
        {
            if (CurrentStudent != null)
                CurrentStudent.Reset();

            if (CurrentInstructor != null)
                CurrentInstructor.Reset();

            _variables.Clear();

            if (_CurrentExerciseParameteres != null)
                _CurrentExerciseParameteres.Clear();

            if (_CurrentExerciseStatistics != null)
                _CurrentExerciseStatistics.Clear();

            if (_ModifiedExerciseParameteres != null)
                _ModifiedExerciseParameteres.Clear();

            parametersValidated = false;
        }

        /// <summary>
        /// A name that is not stored is ignored.
        /// </summary>
        public void ClearVariable(string var)
        {
            if (_variables.ContainsKey(var))
                _variables.Remove(var);
        }

        public void GlobalInitialization()
        {
            m_IsServiceReady = true;

            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// A missing name gives default(T), for example 0 for int. A stored value of another type
        /// makes the cast throw InvalidCastException; an int stored and read as long fails, because
        /// unboxing needs the exact type.
        /// </summary>
        public T GetVariableValue<T>(string name)
        {
            if (_variables.ContainsKey(name))
                return (T) _variables[name];
            else
                return default(T);
        }

        /// <summary>
        /// Adds a new name or overwrites the value already stored under it.
        /// </summary>
        public void SetVariableValue<T>(string name, T value)
        {
            _variables[name] = value;
        }
    }
}
