/*
 * Lists files for a project read from a window title, where the first "FA" plus digits names a
 * folder under a fixed network share. FindIsoTemplate maps each file name to its full path,
 * searching only the first subfolder whose name ends in "iso" and, within it, the first whose name
 * contains "std".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ExportISOEXE.Utilities
{
    public class FindIsoTemp
    {
        private const string servicePath = @"\\203.0.113.10\pdmsdb";

        /// <summary>
        /// Case-sensitive and unanchored: "xxFA123yy" yields "FA123", while "fa123" matches
        /// nothing.
        /// </summary>
        private readonly Regex ProjectRegex = new Regex(@"(FA\d+)", RegexOptions.Compiled);


        public string ExtractProjectCode(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            try
            {
                Match match = ProjectRegex.Match(input);
                return match.Success ? match.Groups[1].Value : string.Empty;
            }
            catch (Exception ex)
            {
                RenvaZa.Log.LogHelper.Error("通过窗口名称提取项目代号-正则表达式错误：" + input, ex);
                return string.Empty;
            }
        }


       

        /// <summary>
        /// Name tests ignore case; only files directly inside the std folder are listed, and an
        /// empty dictionary comes back when the folder, the iso folder or its std folder is
        /// missing.
        /// </summary>
        public Dictionary<string, string> FindIsoTemplate(string windowTitle)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            string projectName = ExtractProjectCode(windowTitle);
            string path = System.IO.Path.Combine(servicePath, projectName);

            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);
                var dirs = directory.GetDirectories();

                foreach (var i in dirs)
                {
                    if (i.Name.ToLower().EndsWith("iso"))
                    {
                        var sub = i.GetDirectories();
                        foreach (var j in sub)
                        {
                            if (j.Name.ToLower().Contains("std"))
                            {
                                var files = j.GetFiles();
                                foreach (var k in files)
                                {
                                    dictionary.Add(k.Name, k.FullName);
                                }
                                return dictionary;

                            }
                        }
                        // The search ends after the first iso folder even when it holds no std
                        // folder.
                        break;
                    }
                }
            }


            return dictionary;
        }
    }
}
