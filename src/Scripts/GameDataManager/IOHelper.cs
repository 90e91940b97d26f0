/*
 * Saves any object as indented JSON with Newtonsoft.Json and loads it back into a given type. When
 * the file is missing or its text fails to deserialize, GetData falls back to a new instance made
 * with the type's parameterless constructor.
 */
using System;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 存档读写（JSON 文本）
/// </summary>
public static class IOHelper
{
    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static void SetData(string filePath, object data)
    {
        File.WriteAllText(filePath, JsonConvert.SerializeObject(data, Formatting.Indented));
    }

    /// <summary>
    /// 读取存档；文件不存在或已损坏时返回该类型的新对象
    /// </summary>
    public static object GetData(string filePath, Type type)
    {
        object data = null;
        if (File.Exists(filePath))
        {
            try
            {
                data = JsonConvert.DeserializeObject(File.ReadAllText(filePath), type);
            }
            catch (Exception)
            {
                data = null;
            }
        }
        // Text that is the JSON literal null also deserializes to null, so it gets a fresh
        // instance too.
        return data ?? Activator.CreateInstance(type);
    }
}
