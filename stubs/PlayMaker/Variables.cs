// Stand-in for PlayMaker (HutongGames.PlayMaker): the FSM variable kinds that actions read and write.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    // A value an FSM holds under a name. An action field with UseVariable set refers to the FSM variable of
    // the same Name: the FSM swaps the field for its own variable when it starts (see Fsm.Init).
    public abstract class NamedVariable
    {
        protected NamedVariable()
        {
        }

        protected NamedVariable(string name)
        {
            Name = name;
            UseVariable = !string.IsNullOrEmpty(name);
        }

        public string Name { get; set; }

        public bool UseVariable { get; set; }

        internal NamedVariable Copy() => (NamedVariable)MemberwiseClone();

        public override string ToString() => Name;
    }

    public class FsmFloat : NamedVariable
    {
        public FsmFloat() { }
        public FsmFloat(string name) : base(name) { }

        public float Value { get; set; }

        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmInt : NamedVariable
    {
        public FsmInt() { }
        public FsmInt(string name) : base(name) { }

        public int Value { get; set; }

        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    public class FsmBool : NamedVariable
    {
        public FsmBool() { }
        public FsmBool(string name) : base(name) { }

        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public class FsmString : NamedVariable
    {
        private string value = "";

        public FsmString() { }
        public FsmString(string name) : base(name) { }

        public string Value
        {
            get => value;
            set => this.value = value ?? "";
        }

        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmGameObject : NamedVariable
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) : base(name) { }

        public GameObject Value { get; set; }
    }

    public class FsmObject : NamedVariable
    {
        public FsmObject() { }
        public FsmObject(string name) : base(name) { }

        public UnityEngine.Object Value { get; set; }

        public static implicit operator FsmObject(UnityEngine.Object value) => new FsmObject { Value = value };
    }

    public class FsmEnum : NamedVariable
    {
        public FsmEnum() { }
        public FsmEnum(string name) : base(name) { }

        public Enum Value { get; set; }

        public static implicit operator FsmEnum(Enum value) => new FsmEnum { Value = value };
    }

    public class FsmVector2 : NamedVariable
    {
        public FsmVector2() { }
        public FsmVector2(string name) : base(name) { }

        public Vector2 Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public FsmVector3() { }
        public FsmVector3(string name) : base(name) { }

        public Vector3 Value { get; set; }
    }

    public class FsmQuaternion : NamedVariable
    {
        public FsmQuaternion() { }
        public FsmQuaternion(string name) : base(name) { }

        public Quaternion Value { get; set; } = Quaternion.identity;
    }

    // A reference to an FSM variable of any kind, by name.
    public class FsmVar
    {
        public string variableName = "";

        internal FsmVar Copy() => (FsmVar)MemberwiseClone();
    }

    // Which GameObject an action works on: the FSM's own, or one given.
    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; } = new FsmGameObject();

        internal FsmOwnerDefault Copy(Func<NamedVariable, NamedVariable> copyVariable) => new FsmOwnerDefault
        {
            OwnerOption = OwnerOption,
            GameObject = (FsmGameObject)copyVariable(GameObject)
        };
    }
}
