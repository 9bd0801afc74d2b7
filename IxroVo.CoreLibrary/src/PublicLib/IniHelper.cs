/*
 * Reads and edits a simple INI file made of [section] headers and key=value lines, stored as
 * UTF-8. Every public call reads the whole file into a list of lines and locates the key's line
 * with FindKey. Writes and deletes then change that list and write all lines back. Nothing is
 * cached between calls, so each call sees the current file contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// ini文件读写类（[节]、键=值，UTF-8编码）
    /// </summary>
    public class IniHelper
    {
        /// <summary>
        /// ini文件路径
        /// </summary>
        private readonly string path;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iniPath">ini文件路径</param>
        public IniHelper(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        /// <param name="defaultValue">不存在时的默认值</param>
        /// <returns>值</returns>
        public string ReadString(string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            // The value is everything after the first '=', untrimmed, so "a = b" yields " b", and
            // a value may itself contain '='.
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1);
        }

        /// <summary>
        /// 写入字符串，节或键不存在时添加
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void WriteString(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            string line = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                // An existing line is replaced whole, so any spacing around '=' in the old line is
                // not kept.
                lines[index] = line;
            }
            else
            {
                // A new key goes directly below its section header. If the header is missing, both
                // the header and the key are appended at the end of the file.
                int sectionIndex = lines.FindIndex(p => p.Trim() == "[" + section + "]");
                if (sectionIndex < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(line);
                }
                else
                {
                    lines.Insert(sectionIndex + 1, line);
                }
            }
            WriteLines(lines);
        }

        /// <summary>
        /// 删除键
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        public void DeleteKey(string section, string key)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines.RemoveAt(index);
                // The file is rewritten only when the key existed; a missing key or missing file
                // leaves the disk untouched.
                WriteLines(lines);
            }
        }

        private List<string> ReadLines()
        {
            // A missing file reads as empty, so reads return the default and the first write
            // creates the file.
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
        }

        private void WriteLines(List<string> lines)
        {
            string directory = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so nothing is created for it.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        /// <summary>
        /// 查找节下的键所在行，找不到返回-1
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Each header switches the current section, and the section name must match
                    // the trimmed header exactly, case included. Keys are compared after trimming,
                    // and the first match in the section wins.
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
