// Stands in for Easy Save 2 (ES2, ES2Settings): tagged values kept in one JSON file per path, path
// relative to Application.persistentDataPath unless absolute. Objects keep their public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2Settings
{
    public string tag = string.Empty;

    public ES2Settings(string path)
    {
    }
}

public static class ES2
{
    public static bool Exists(string path, ES2Settings settings)
    {
        JsonObject file = Read(path);
        return file != null && (string.IsNullOrEmpty(settings.tag) || file.ContainsKey(settings.tag));
    }

    public static void Save<T>(T data, string path, ES2Settings settings)
    {
        JsonObject file = Read(path) ?? new JsonObject();
        file[settings.tag] = ToNode(data, typeof(T));
        string full = FullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, file.ToJsonString());
    }

    public static T Load<T>(string path, ES2Settings settings)
    {
        return (T)FromNode(Entry(path, settings), typeof(T));
    }

    public static List<T> LoadList<T>(string path, ES2Settings settings)
    {
        return Load<List<T>>(path, settings);
    }

    public static T[] LoadArray<T>(string path, ES2Settings settings)
    {
        return Load<T[]>(path, settings);
    }

    private static string FullPath(string path)
    {
        return Path.Combine(Application.persistentDataPath ?? string.Empty, path);
    }

    private static JsonObject Read(string path)
    {
        string full = FullPath(path);
        return File.Exists(full) ? JsonNode.Parse(File.ReadAllText(full)).AsObject() : null;
    }

    private static JsonNode Entry(string path, ES2Settings settings)
    {
        JsonObject file = Read(path);
        if (file == null || !file.ContainsKey(settings.tag))
        {
            throw new IOException("ES2: no tag '" + settings.tag + "' in " + path);
        }
        return file[settings.tag];
    }

    private static Type ElementType(Type type)
    {
        if (type.IsArray)
        {
            return type.GetElementType();
        }
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
    }

    private static bool IsObject(Type type)
    {
        return type.IsClass && type != typeof(string);
    }

    private static JsonNode ToNode(object value, Type type)
    {
        if (value == null)
        {
            return null;
        }
        Type element = ElementType(type);
        if (element != null)
        {
            JsonArray array = new JsonArray();
            foreach (object item in (IEnumerable)value)
            {
                array.Add(ToNode(item, element));
            }
            return array;
        }
        if (IsObject(type))
        {
            JsonObject obj = new JsonObject();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                obj[field.Name] = ToNode(field.GetValue(value), field.FieldType);
            }
            return obj;
        }
        return JsonSerializer.SerializeToNode(value, type);
    }

    private static object FromNode(JsonNode node, Type type)
    {
        if (node == null)
        {
            return null;
        }
        Type element = ElementType(type);
        if (element != null)
        {
            JsonArray array = node.AsArray();
            IList list = type.IsArray ? (IList)Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < array.Count; i++)
            {
                object item = FromNode(array[i], element);
                if (type.IsArray)
                {
                    list[i] = item;
                }
                else
                {
                    list.Add(item);
                }
            }
            return list;
        }
        if (IsObject(type))
        {
            // Project classes such as CardData have no parameterless constructor; their public
            // fields are what is saved, so they are set on a blank instance.
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                JsonNode value;
                if (node.AsObject().TryGetPropertyValue(field.Name, out value))
                {
                    field.SetValue(obj, FromNode(value, field.FieldType));
                }
            }
            return obj;
        }
        return node.Deserialize(type);
    }
}
