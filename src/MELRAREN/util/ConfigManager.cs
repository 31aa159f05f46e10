using Newtonsoft.Json;
using System;
using System.IO;

namespace MELRAREN.util
{
    /// <summary>
    /// One settings object kept as JSON in the user's application data folder.
    /// </summary>
    public class ConfigManager
    {
        private string filePath;

        public ConfigManager(string appName, string fileName)
        {
            filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appName, fileName);
        }

        /// <summary>
        /// A new T while nothing has been saved yet.
        /// </summary>
        public T Load<T>() where T : new()
        {
            if (!File.Exists(filePath))
            {
                return new T();
            }
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
        }

        public void Save<T>(T obj)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, JsonConvert.SerializeObject(obj));
        }
    }
}
