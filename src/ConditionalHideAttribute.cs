using UnityEngine;
using System;

/// <summary>
/// As a PropertyAttribute it holds data only, and it hides nothing unless a PropertyDrawer reads
/// it.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    //The name of the bool field that will be in control
    public string conditionalSourceField = "";
    /// <summary>
    /// Stays 0 unless the int constructor is used.
    /// </summary>
    public int enumIndex;

 

    /// <summary>
    /// Stays false unless the bool constructor is used.
    /// </summary>
    public bool boolIndex;
    //Use a bool field to enable the field
    public ConditionalHideAttribute(string boolVar)
    {
        conditionalSourceField = boolVar;
    }

    //Enable if a field matches a value (at int index in list)
    public ConditionalHideAttribute(string enumVar, int enumIndex)
    {
        this.enumIndex = enumIndex;
        conditionalSourceField = enumVar;
    }

    //Enable if a field matches true or false (for bool only fields, i.e list of enums, bools, either or)
    public ConditionalHideAttribute(string enumVar, bool boolIndex)
    {
        this.boolIndex = boolIndex;
        conditionalSourceField = enumVar;
    }
}
