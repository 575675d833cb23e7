/*
 * Static helpers that move strings and byte arrays between memory and disk. Text goes through
 * StreamWriter in overwrite or append mode, and binary writes go through FileStream with
 * FileMode.Create. Save and Load put their file names under Application.persistentDataPath and do
 * nothing while Util.EnableSaveFile is false. OReadBinary sends paths that begin with "jar:" to
 * ReadJarBytes, which fetches them through WWW with up to three attempts; other paths are read
 * straight from the file system. ReadFileInLine gathers trimmed, distinct lines into a Hashtable
 * that the caller supplies.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 高效率的文件组装工具.
/// </summary>
public class CFileUtil
{
    /// <summary>
    /// 将字符串保存到指定的文件.
    /// </summary>
    public static int SaveFile(string FilePath, string content)
    {
        // Passing false overwrites any existing file, and WriteLine adds a line terminator after
        // content. The return value is always 0; a write error surfaces as an exception instead.
        TextWriter tw = new StreamWriter(FilePath, false);
        tw.WriteLine(content);
        tw.Close();
        return 0;
    }

    public static void DeleteFile(string path)
    {
        // A missing path is a no-op, so the caller need not check first.
        FileInfo t = new FileInfo(path);
        if (t.Exists)
        {
            t.Delete();
        }
    }

    public static int AppendFile(string FilePath, string content)
    {
        // Passing true opens in append mode and creates the file if it is absent, so each call
        // adds content plus a newline.
        TextWriter tw = new StreamWriter(FilePath, true);
        tw.WriteLine(content);
        tw.Close();
        return 0;
    }

    public static string LoadFile(string FilePath)
    {
        // A missing file throws here rather than giving null, unlike LoadFileBytes.
        TextReader tr = new StreamReader(FilePath);
        string content = tr.ReadToEnd();
        tr.Close();
        return content;
    }

    public static byte[] LoadFileBytes(string Path)
    {
        string url = Path;
        // A missing file yields null, so callers can test the result instead of catching.
        if (System.IO.File.Exists(url))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(url);
            return bytes;
        }

        return null;
    }

    //截取字符串中最后一个标记以后的字符串
    public static string GetSubPath(string assetname, string markString)
    {
        // When markString is absent, LastIndexOf gives -1 and +1 gives 0, so the whole string
        // comes back. For example, "ui/main.prefab" with "/" gives "main.prefab". Only one
        // character is skipped, so "a::b" with "::" gives ":b".
        return assetname.Substring(assetname.LastIndexOf(markString) + 1);
    }

    //保存为二进制文件
    public static bool Save(string filename, byte[] bytes)
    {
        // With saving disabled, nothing on disk is touched and false is returned.
        if (!Util.EnableSaveFile)
        {
            return false;
        }
        string path = Application.persistentDataPath + "/" + filename;
        // A null array means remove the stored file, and this counts as success whether or not a
        // file existed.
        if (bytes == null)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return true;
        }
        FileStream file = null;
        // Only File.Create is guarded, so a create failure is logged and returns false, while an
        // error during Write throws.
        try
        {
            file = File.Create(path);
        }
        catch (System.Exception ex)
        {
            Debuger.LogError(ex.Message);
            return false;
        }
        file.Write(bytes, 0, bytes.Length);
        file.Close();
        return true;
    }

    //加载二进制文件
    public static byte[] Load(string filename)
    {
        // Disabled saving and a missing file both yield null, matching Save.
        if (!Util.EnableSaveFile)
        {
            return null;
        }
        string path = Application.persistentDataPath + "/" + filename;
        if (File.Exists(path))
        {
            return File.ReadAllBytes(path);
        }
        return null;
    }


    public static void WriteBinary(string path, string fileName, byte[] data)
    {
        // FileMode.Create truncates an existing file or makes a new one.
        string filePath = path + "/" + fileName;
        FileStream fs = new FileStream(filePath, FileMode.Create);
        BinaryWriter w = new BinaryWriter(fs);
        fs.Write(data, 0, data.Length);
        w.Close();
        fs.Close();
    }

    public static void WriteBinary(string file, byte[] data)
    {
        string filePath = file;
        // Same as the overload above, but the caller gives the full path.
        FileStream fs = new FileStream(filePath, FileMode.Create);
        BinaryWriter w = new BinaryWriter(fs);
        fs.Write(data, 0, data.Length);
        w.Close();
        fs.Close();
    }

    public static byte[] ReadBinary(string path, string fileName)
    {
        string filePath = path;
        // An empty fileName means path already names the file.
        if (fileName != string.Empty)
        {
            filePath = path + "/" + fileName;
        }
        // FileMode.Open throws when the file is missing. The cast limits a single read to int
        // range.
        FileStream fs = new FileStream(filePath, FileMode.Open);
        if (fs != null)
        {
            BinaryReader r = new BinaryReader(fs);
            byte[] byteData = r.ReadBytes((int)fs.Length);
            fs.Close();
            return byteData;
        }
        else
        {
            return null;
        }
    }

    //读取二进制文件
    public static byte[] OReadBinary(string path, string fileName)
    {
		Debuger.LogWarning ("dev FOpen OReadBinary " + path + fileName);
        string filePath = path;
        if (fileName != string.Empty)
        {
            filePath = path + "/" + fileName;
        }
		// Jar URLs cannot be opened with FileStream, so they are read through ReadJarBytes
		// instead.
		if (filePath.StartsWith("jar:"))
		{

			Debuger.LogWarning("dev FOpen OReadBinary  android");
			Debuger.LogWarning("OReadBinary ReadJarBytes");
			return ReadJarBytes(filePath);
		}
		
		// The file is opened read-only, unlike ReadBinary.
		FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        if (fs != null)
        {
            BinaryReader r = new BinaryReader(fs);
            byte[] byteData = r.ReadBytes((int)fs.Length);
            fs.Close();
            return byteData;
        }
        else
        {
            return null;
        }
    }



    public static void WriteByteFile(List<string> From, string saveDir, string filename)
    {
		Debuger.LogError("OReadBinary  is in the ReadJarBytes");
        string to = null;
        // Every entry is followed by "\n", the last one included, so ["a","b"] gives "a\nb\n".
        for (int i = 0; i < From.Count; i++)
        {
			
            to = to + From[i] + "\n";


        }
        byte[] buffer = Encoding.UTF8.GetBytes(to);
        WriteBinary(saveDir, filename, buffer);
    }
    public static void WriteStringFile(string savePath, string fileName, string content)
    {
        // Null or empty content skips the write and leaves any existing file as it was.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        WriteBinary(savePath, fileName, Encoding.UTF8.GetBytes(content));
    }

    /// <summary>
    /// Fills table with each distinct trimmed line, using the line as both key and value. Lines
    /// already in table are skipped. The local dbHashtable makes each repeated line get logged only
    /// once.
    /// </summary>
    public static void ReadFileInLine(string filePath, ref Hashtable table)
    {
        Hashtable dbHashtable = new Hashtable();
        // A missing file is logged and table is left unchanged.
        if (!File.Exists(filePath))
        {
            Debuger.Log("does not exist:" + filePath);
            return;
        }
        using (StreamReader sr = File.OpenText(filePath))
        {
            string fileLine;
            while ((fileLine = sr.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(fileLine))
                {
                    continue;
                }
                // Trimming happens before the lookup, so "abc;" and "abc" count as the same entry.
                fileLine = SkipLastSymble(fileLine);
                if (!table.Contains(fileLine))
                {
                    table.Add(fileLine, fileLine);
                }
                else
                {
                    if (!dbHashtable.Contains(fileLine))
                    {
                        Debuger.Log("重复内容：" + fileLine);
                        dbHashtable.Add(fileLine, 1);
                    }
                    continue;
                }
            }
            sr.Close();
        }
    }
    /// <summary>
    /// Strips trailing characters outside A–Z and a–z, leaving inner characters as they are. For
    /// example, "name12;" becomes "name", and "123" becomes empty.
    /// </summary>
    public static string SkipLastSymble(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        while (value.Length >= 1 && (value[value.Length - 1] > 'z' || value[value.Length - 1] < 'a') &&
              (value[value.Length - 1] > 'Z' || value[value.Length - 1] < 'A'))
        {
            // When only one non-letter is left, the result is empty instead of a Substring on
            // length 1.
            if (value.Length == 1)
            {
                value = string.Empty;
                break;
            }
            value = value.Substring(0, value.Length - 1);
        }

        return value;
    }

    public static byte[] ReadJarBytes(string JarPath)
    {
		Debuger.LogError("[Read Jar File]" + JarPath);
		byte[] bytes = null;

		// Up to three WWW attempts are made, stopping early once a non-empty array arrives.
		int tryTime = 3;
		if (JarPath.StartsWith("jar:"))
		{
			while (tryTime > 0 && (bytes == null || bytes.Length == 0))
			{

				WWW t = new WWW(JarPath);
				// Spins on the calling thread until the request is done, reports an error, or
				// shows progress of 1.
				while (!t.isDone && string.IsNullOrEmpty(t.error))
				{
					Debug.LogError("[Jar File Reading!]" + t.isDone.ToString() + "[p]" + t.progress);
					if (t.progress >= 1)
					{
						break;
					}
				}
				// An attempt that errors or returns zero bytes uses up one try and the loop runs
				// again.
				if (string.IsNullOrEmpty(t.error))
				{
					bytes = t.bytes;
				}
				else
				{
					Debug.LogError("[Read Jar Content Error]" + t.error);
				}
				t.Dispose();
				tryTime--;
			}
		}
		else
		{

			return null;
		}

		// After three failed attempts, the result can be null or an empty array.
		Debug.LogError("[Jar Bytes Lenth]" + (bytes == null ? 0 : bytes.LongLength));
		return bytes;
    }
} //end class
