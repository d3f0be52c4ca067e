/*
 * Converts an object's public fields to and from text. Each field gets one line holding its name
 * followed by comma-separated values, and the text is read back by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class CSVSerializer<T> where T : new()
{
    public string Serialize(T obj)
    {
        string s = string.Empty;
        FieldInfo[] properties = obj.GetType().GetFields();
        foreach (FieldInfo field in properties)
        {
            object val = field.GetValue(obj);

            if (typeof(IList).IsAssignableFrom(field.FieldType)) // Can't use [field.FieldType.IsArray] because of stray array problems with lists
            {
                s += field.Name;
                foreach (object o in val as IList)
                {
                    s += "," + o.ToString();
                }
            }
            else
            {
                // A field named Level holding 3 becomes the line "Level,3".
                s += field.Name + "," + field.GetValue(obj).ToString();
            }
            s += "\n";
        }
        return s;
    }

    public T DeSerialize(string sData)
    {
        string[] sDataSets = sData.Split('\n');
        T data = new T();
        FieldInfo[] properties = data.GetType().GetFields();
        int arrayCounter = 0;
        foreach (FieldInfo field in properties)
        {
            // Lines are matched to fields by index, not by the name in the first cell, so the text
            // must list fields in the order GetFields returns them. The name cell is skipped
            // because the reads start at index 1.
            string[] stringValues = sDataSets[arrayCounter].Split(',');
            if (typeof(IList).IsAssignableFrom(field.FieldType))
            {
                IList values = Activator.CreateInstance(field.FieldType) as IList;
                for (int i = 1; i < stringValues.Length; i++)
                {
                    // Each cell is converted to the list's first generic argument, so a List<int>
                    // field reads "Scores,4,7" back as 4 and 7.
                    values.Add(Convert.ChangeType(stringValues[i], (values as IList).GetType().GetGenericArguments()[0]));
                }
                field.SetValue(data, values);
            }
            else
            {
                field.SetValue(data, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, stringValues[1]) : Convert.ChangeType(stringValues[1], field.FieldType));
            }
            arrayCounter++;
        }
        return data;
    }
}
