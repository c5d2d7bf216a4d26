// Stand-in for PlayMaker (HutongGames.PlayMaker): the attributes that describe actions and their fields to the editor.
using System;

namespace HutongGames.PlayMaker
{
    // The named groups an action can be filed under.
    public enum ActionCategory
    {
        GUI
    }

    // How the editor shows a field.
    public enum UIHint
    {
        Variable,
        FsmEvent,
        FsmString,
        FsmObject,
        FsmEnum,
        FsmBool
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }

        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }

        public UIHint Hint { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType)
        {
            ObjectType = objectType;
        }

        public Type ObjectType { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string section)
        {
            Section = section;
        }

        public string Section { get; }
    }
}
