/*
 * Wraps file access for saves and settings: objects are written as indented Json through
 * Newtonsoft.Json and read back as a requested type.
 */
using System;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 存档与设定文件的读写工具，数据以Json文本存于文件中
/// </summary>
public static class IOHelper
{
    /// <summary>
    /// 判断文件是否存在
    /// </summary>
    public static bool IsFileExists(string fileName)
    {
        return File.Exists(fileName);
    }

    /// <summary>
    /// 创建文件夹（已存在时不做改动）
    /// </summary>
    public static void CreateDirectory(string dirName)
    {
        Directory.CreateDirectory(dirName);
    }

    /// <summary>
    /// 将对象序列化为Json后写入文件
    /// </summary>
    public static void SetData(string fileName, object pObject)
    {
        // Replaces the whole file. The folder must already exist, so CreateDirectory comes first;
        // it also creates missing parent folders.
        File.WriteAllText(fileName, JsonConvert.SerializeObject(pObject, Formatting.Indented));
    }

    /// <summary>
    /// 从文件读取Json并反序列化为指定类型的对象
    /// </summary>
    public static object GetData(string fileName, Type pType)
    {
        // Returns object, so callers cast the result. A missing file throws, so IsFileExists is
        // checked beforehand.
        return JsonConvert.DeserializeObject(File.ReadAllText(fileName), pType);
    }
}
