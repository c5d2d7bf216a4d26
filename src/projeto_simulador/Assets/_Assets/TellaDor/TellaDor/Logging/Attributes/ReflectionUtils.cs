/*
 * Collects the public fields of a type that carry ExposedInDesignMode. Each field is named by the
 * attribute's declaredName when that is set, and by the field name otherwise. The names go into
 * varNames in the order GetFields returns them. When a dictionary is supplied, each name also maps
 * to its FieldInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using TellaDor.Services;

namespace TellaDor
{
    public static partial class ReflectionUtils
    {
        public static void FillExposedVariables(Type type, List<string> varNames, Dictionary<string, FieldInfo> variables)
        {
            // na classe
            var classFields = type.GetFields();
            // GetFields() with no binding flags returns only public fields, instance and static,
            // so private fields are never exposed here.
            foreach (var field in classFields)
            {
                // The inherit flag is false, so only attributes declared directly on the field
                // count.
                var attributes = field.GetCustomAttributes(typeof(ExposedInDesignMode), false);
                if (attributes.Length > 0)
                {
                    ExposedInDesignMode atribute = attributes[0] as ExposedInDesignMode;
                    if (atribute != null)
                    {
                        string id = string.Empty; ;
                        if (!string.IsNullOrEmpty(atribute.declaredName))
                            id = atribute.declaredName;
                        else id = field.Name;

                        // variables may be null, and then only varNames is filled. Dictionary.Add
                        // throws on a repeated id, for example two fields with the same
                        // declaredName. The throw comes before varNames gets that id.
                        if (variables != null)
                            variables.Add(id, field);
                        varNames.Add(id);
                    }
                }
            }
        }
    }
}
