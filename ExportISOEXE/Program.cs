/*
 * Reads a FormVM from the JSON file named by the first argument, collects the DXF drawings in that
 * model's folder and passes them to PdmsDxfProMerger, which merges them or handles each one, with
 * PDF output on request. The process exits with 0 on normal completion, including when no argument
 * is given, and with -1 after any exception.
 */
using ExportISOEXE.DataStrc;
using ExportISOEXE.Utilities;
using RenvaZa.Json;
using RenvaZa.Log;
using System;
using System.Collections.Generic;
using System.IO;

namespace ExportISOEXE
{
	internal class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				ExportISOEXE.Utilities.ProgramStartInit.Init();
				if (args.Length > 0)
				{
					string jsonPath = args[0];

					FormVM t = CacheTools.Read<FormVM>(jsonPath);
					if (t != null && t.M_FrameAttris != null)
					{
						List<string> dxfPaths = new List<string>();
						DirectoryInfo directoryInfo = new DirectoryInfo(t.M_IsoDxfFilePath);
						foreach (FileInfo item in directoryInfo.GetFiles())
						{
							string drawname = Path.GetFileName(item.Name);
							// Names must start with a digit and end in ".dxf", and the suffix
							// match is case-sensitive, so "12.DXF" is skipped.
							if (drawname.Length > 0 && char.IsDigit(drawname[0]) && drawname.EndsWith(".dxf"))
								dxfPaths.Add(item.FullName);
						}
						dxfPaths.Sort((x, y) => SortHelper.StrCmpLogicalW(x, y));


						if (dxfPaths.Count > 0)
						{
							bool isExportPdf = false;
							// PDF output needs exactly two arguments with the second equal to 1,
							// and the merge flag is then not consulted; a non-numeric second
							// argument throws and ends with -1.
							if ((args.Length == 2) && (Convert.ToInt16(args[1]) == 1)) isExportPdf = true;
							PdmsDxfProMerger pdmsDxfProMerger = new PdmsDxfProMerger(t, dxfPaths);
							if (!isExportPdf)
							{
								LogHelper.Info("不需要导出PDF！");
								if (t.M_IsMerge) pdmsDxfProMerger.ExecuteMerge();
								else pdmsDxfProMerger.ExecuteSingle(false);
							}
							else
							{
								LogHelper.Info("需要导出PDF！");
								pdmsDxfProMerger.ExecuteSingle(isExportPdf);
							}
						}
					}
					else
					{
						LogHelper.Info("解析json为空：" + jsonPath + "！");
					}
				}
				LogHelper.Info("正常结束！");
				Environment.Exit(0);// 正常退出
			}
			catch (Exception ex)
			{
				LogHelper.Error("主函数错误！", ex);
				Environment.Exit(-1);
			}
		}
	}
}
