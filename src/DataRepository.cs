using UnityEngine;
using Newtonsoft.Json;
using System.IO;



public class DataRepository : Singleton<DataRepository>
{

    private JsonSerializerSettings _settings;

    public T Load<T>(string filepath)
    {
        string fullPath = GetFullPath(filepath);

        if (File.Exists(fullPath))
        {
            string dataText = File.ReadAllText(fullPath);
            return JsonConvert.DeserializeObject<T>(dataText, getSettings());
        }
        else
        {
            return default(T);
        }
    }

    public void Save(object serializedObject, string fileName)
    {
        string dataText = JsonConvert.SerializeObject(serializedObject, Formatting.None, getSettings());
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

    public static JsonSerializerSettings CreateSettings()
    {
        return new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All
        };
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
