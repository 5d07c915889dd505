/*
 * Saves and loads objects as JSON files under Unity's persistent data path. The settings are built
 * lazily once and reused for every call. They embed type names for all objects, so polymorphic
 * fields survive a round trip, and a binder limits which types a loaded file may name.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;



public class DataRepository : Singleton<DataRepository>
{

    private JsonSerializerSettings _settings;

    public T Load<T>(string filepath)
    {
        // For example, "profile" maps to persistentDataPath + "/profile.json".
        string fullPath = GetFullPath(filepath);

        if (File.Exists(fullPath))
        {
            string dataText = File.ReadAllText(fullPath);
            return JsonConvert.DeserializeObject<T>(dataText, getSettings());
        }
        else
        {
            // A missing file gives default(T), which is null for reference types, so callers must
            // check the result.
            return default(T);
        }
    }

    public void Save(object serializedObject, string fileName)
    {
        string dataText = JsonConvert.SerializeObject(serializedObject, Formatting.None, getSettings());
        // WriteAllText replaces any existing file at the path.
        File.WriteAllText(GetFullPath(fileName), dataText);
    }

    private string GetFullPath(string fileName)
    {
        return Application.persistentDataPath + "/" + fileName + ".json";
    }

    private JsonSerializerSettings getSettings()
    {
        if (_settings == null)
        {
            _settings = CreateSettings();
        }

        return _settings;
    }

    /// <summary>
    /// This is public and static, so other code can build the same settings without the singleton.
    /// </summary>
    public static JsonSerializerSettings CreateSettings()
    {
        return new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            // The saves lie in a folder the user can write, so a file may name only the game's
            // own types and the framework's values and collections of them.
            SerializationBinder = new SaveTypesBinder()
        };
    }

    private class SaveTypesBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The base binder resolves the name first, and the check below can then reject it by
            // throwing, which aborts deserialization.
            Type type = base.BindToType(assemblyName, typeName);
            if (!isSaveType(type))
            {
                throw new JsonSerializationException("A save may not name the type " + type.FullName);
            }
            return type;
        }

        private static bool isSaveType(Type type)
        {
            if (type.IsGenericType)
            {
                // A generic type passes only if it comes from System.Collections.Generic and every
                // type argument passes too. For example, List<int> passes, but a generic type from
                // the game's own assembly fails, because this branch returns before the assembly
                // test.
                return type.Namespace == "System.Collections.Generic" && Array.TrueForAll(type.GetGenericArguments(), isSaveType);
            }
            // A non-generic type passes if it comes from this assembly, is a primitive, or is
            // string.
            return type.Assembly == typeof(DataRepository).Assembly || type.IsPrimitive || type == typeof(string);
        }
    }

    public bool FileExists(string fileName)
    {
        return File.Exists(GetFullPath(fileName));
    }

    public void DeleteFile(string fileName)
    {
        if (FileExists(fileName))
        {
            File.Delete(GetFullPath(fileName));
        }
    }
}
