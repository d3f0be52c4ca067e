using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// This class can serialize a list of objects to a CSV string
/// The nice thing is: It will convert the list into property slots,
/// so if we want to serialize a LIST that has 5 Name properties, each of the Name
/// fields will be listed in the same line.
/// </summary>
/// <typeparam name="T"></typeparam>
public class CSVArraySerializer<T>
{
    /// <summary>
    /// Writes only list fields, one line each: the field name followed by each element joined with
    /// commas.
    /// </summary>
    public string Serialize(T sData)
    {
        string s = string.Empty;
        FieldInfo[] properties = sData.GetType().GetFields();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            object val = field.GetValue(sData);

            if (typeof(IList).IsAssignableFrom(field.FieldType)) // Can't use [field.FieldType.IsArray] because of stray array problems with lists
            {
                s += field.Name;
                // A null list field makes this loop throw.
                foreach (object o in val as IList)
                {
                    Type listType = o.GetType();
                    s += "," + o.ToString();
                }
                s += "\n";
            }
            else
            {
                // Do nothing if it is not a list
            }
        }
        return s;
    }
}
