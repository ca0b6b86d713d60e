/*
 * Finds AutoCAD's accoreconsole.exe through the 64-bit registry and uses it to plot a DXF drawing
 * to a PDF with the same name in the same folder. The constructor looks the executable up once and
 * caches it; JudgeCanExportPDF checks that cache before a PDF run. ExportPDF turns a frame's box
 * and base point into a plot window and calls PlotDxfToPdf, which writes a script from an embedded
 * template next to the DXF, runs the console on it and then deletes the script.
 */
using ExportISOEXE.DataStrc;
using RenvaZa.Log;
using Microsoft.Win32;
using netDxf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace ExportISOEXE.Utilities
{
	public class AutoCadPlotHelper
	{
		 // 缓存变量
		private string _cachedAccoreExe;

		public AutoCadPlotHelper()
		{
			string accorePath = GetAccoreConsolePath();
			SetCachedAccoreConsoleExe(accorePath);
		}

		public void JudgeCanExportPDF(bool isExportPdf = false)
		{
			// Only PDF runs are checked; a missing executable shows a message box and then throws,
			// so the caller stops before any plotting.
			if (isExportPdf)
			{ //需要导出PDF的时候，才进行判断
				if (string.IsNullOrEmpty(_cachedAccoreExe) || !File.Exists(_cachedAccoreExe))
				{
					// 弹出一个对话框
					MessageBox.Show("未找到高于2008的CAD版本，无法导出PDF文件！");
					throw new Exception("未找到高于2008的CAD版本，无法导出PDF文件！");
				}
			}
		}

		/// <summary>
		/// 将DXF文件按图框范围导出为PDF
		/// </summary>
		/// <param name="dxfPath">DXF文件路径</param>
		/// <param name="frameDrawingBounds">图框尺寸信息</param>
		/// <param name="framerangeBox">图框范围</param>
		/// <param name="basePoint">基点</param>
		/// <returns>PDF文件路径，失败时返回 null</returns>
		public string ExportPDF(string dxfPath, DrawingBounds frameDrawingBounds, BoundboxUV framerangeBox, Vector3 basePoint)
		{
			try
			{
				// A missing file, a null frame, an empty paper name or any exception from plotting
				// all end in null, so callers must treat null as failure.
				if (File.Exists(dxfPath) && frameDrawingBounds != null)
				{
					var paperSizeType = DrawingBounds.GetPDFDrawSizeTypeName(frameDrawingBounds.DrawingST);
					if (!String.IsNullOrEmpty(paperSizeType))
					{
						// The window runs from the base point to the frame size minus that point:
						// a box from (0,0) to (594,420) with base point (10,5) gives "10,5" and
						// "584,415".
						var frameSize = framerangeBox.max - framerangeBox.min;
						var minPoint = $"{basePoint.X},{basePoint.Y}";
						var maxPoint = $"{frameSize.X - basePoint.X},{frameSize.Y - basePoint.Y}";
						LogHelper.Info($"PlotDxfToPdf所需参数：paperSize：{paperSizeType}，dxfFilePath：{dxfPath}，bottomLeft：{minPoint}，topRight：{maxPoint}！");
						return PlotDxfToPdf(
						paperSizeType,
						dxfPath,
						minPoint,
						maxPoint
						);
					}
					else { LogHelper.Info("paperSize是空的！"); }
				}
			}
			catch (Exception exception)
			{
				LogHelper.Error("ExportPDF错误！", exception);
			}
			return null;
		}

		/// <summary>
		/// 生成脚本并调用 accoreconsole.exe 执行
		/// </summary>
		/// <param name="paperSize">纸张类型 如 "ISO full bleed A1 (841.00 x 594.00 毫米)"</param>
		/// <param name="dxfFilePath">输入 DXF 文件路径</param>
		/// <param name="bottomLeft">可选：切窗左下角坐标 "x,y"</param>
		/// <param name="topRight">可选：切窗右上角坐标 "x,y"</param>
		/// <param name="scriptPath">可选：脚本输出路径，默认是 dxf 同目录</param>
		public string PlotDxfToPdf(string paperSize, string dxfFilePath, string bottomLeft = "0,0", string topRight = "594,420", string scriptPath = null)
		{
			if (!File.Exists(dxfFilePath))
				throw new FileNotFoundException("DXF 文件不存在", dxfFilePath);

			// The default script name is shared by every DXF in a folder, so an old publish.scr is
			// removed first; a script path passed in by the caller is simply overwritten when
			// written.
			if (string.IsNullOrEmpty(scriptPath))
			{
				scriptPath = Path.Combine(Path.GetDirectoryName(dxfFilePath), "publish.scr");
				if (File.Exists(scriptPath))
					File.Delete(scriptPath);
			}

			// 输出 PDF 文件路径
			string pdfPath = Path.Combine(Path.GetDirectoryName(dxfFilePath),
					   Path.GetFileNameWithoutExtension(dxfFilePath) + ".pdf");

			// 生成脚本
			GenerateScriptFile(paperSize, pdfPath, bottomLeft, topRight, scriptPath);

			// 查找 accoreconsole.exe
			string accoreExe = _cachedAccoreExe ?? FindLatestAccoreConsoleExe();
			// A null cache falls back to a fresh registry search, and an empty result from either
			// source throws.
			if (string.IsNullOrEmpty(accoreExe))
			{
				LogHelper.Info("未找到 AutoCAD accoreconsole.exe，请确认已安装 AutoCAD！");
				throw new Exception("未找到 AutoCAD accoreconsole.exe，请确认已安装 AutoCAD！");
			}
			LogHelper.Info($"查找用户电脑上安装的最高版本：{accoreExe}");

			// 执行 accoreconsole.exe
			ExecuteAccoreConsole(accoreExe, dxfFilePath, scriptPath);

			// 清理脚本文件
			File.Delete(scriptPath);
			// Reached only after a zero exit code; when the run throws, the script written above
			// stays in the folder.
			LogHelper.Info($"✅ 出图完成！PDF 已保存至：{pdfPath}");
			return pdfPath;
		}

		public void SetCachedAccoreConsoleExe(string path)
		{
			_cachedAccoreExe = path;
		}

		public string GetAccoreConsolePath()
		{
			return FindLatestAccoreConsoleExe();
		}

		// 生成脚本内容
		private void GenerateScriptFile(string paperSize, string pdfPath, string bottomLeft, string topRight, string outputScriptPath)
		{
			// The template is compiled into the assembly, and its paper name, quoted .pdf path and
			// corner texts are replaced below.
			string embeddedResource = "ExportISOEXE.ResourceFile.template.txt";
			string content;

			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedResource))
			{
				if (stream == null)
				{
					LogHelper.Info($"嵌入资源未找到：{embeddedResource}");
					throw new FileNotFoundException($"嵌入资源未找到：{embeddedResource}");
				}

				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
				{
					content = reader.ReadToEnd();
				}
			}

			// The paper pattern matches an "ISO full bleed A" name through to its closing
			// millimetre text on one line, and the PDF pattern matches any double-quoted text
			// ending in .pdf.
			if (!string.IsNullOrEmpty(content))
			{
				// 匹配不同尺寸（包括 f 和 full）
				content = Regex.Replace(content,
					@"ISO full bleed A\d+\s*\(.*毫米\)",
					paperSize,
					RegexOptions.Multiline);

				// 匹配并替换任意 .pdf 文件路径
				content = Regex.Replace(content,
					@"""[^""]*\.pdf""",
					$"\"{pdfPath}\"",
					RegexOptions.IgnoreCase | RegexOptions.Multiline);
				// Each call replaces every occurrence of its literal, so the template must hold
				// "0,0" and "594,420" only where the window corners go.
				content = content.Replace("0,0", bottomLeft);
				content = content.Replace("594,420", topRight);
				File.WriteAllText(outputScriptPath, content, Encoding.UTF8);
				LogHelper.Info($"脚本文件内容：{content}");
			}
		}

		// 查找最高版本的 accoreconsole.exe
		private string FindLatestAccoreConsoleExe()
		{
			try
			{
				// Every R-prefixed version key is scanned for ACAD- or ACADLT- product keys, and
				// the install folder comes from Location, else from AcadLocation.
				string AUTOCAD_BaseKey = @"SOFTWARE\Autodesk\AutoCAD";
				using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				using (RegistryKey autoCadKey = baseKey.OpenSubKey(AUTOCAD_BaseKey))
				{
					if (autoCadKey == null)
						return null;

					List<(string basePath, int year, string product)> autocadProducts = new List<(string, int, string)>();

					foreach (string versionKeyName in autoCadKey.GetSubKeyNames())
					{
						if (!versionKeyName.StartsWith("R", StringComparison.OrdinalIgnoreCase))
							continue;

						using (RegistryKey versionKey = autoCadKey.OpenSubKey(versionKeyName))
						{
							if (versionKey == null)
								continue;

							foreach (string productKeyName in versionKey.GetSubKeyNames())
							{
								if (!productKeyName.StartsWith("ACAD-", StringComparison.OrdinalIgnoreCase) &&
									!productKeyName.StartsWith("ACADLT-", StringComparison.OrdinalIgnoreCase))
									continue;

								using (RegistryKey productKey = versionKey.OpenSubKey(productKeyName))
								{
									if (productKey == null)
										continue;

									string location = productKey.GetValue("Location")?.ToString() ??
													  productKey.GetValue("AcadLocation")?.ToString();

									if (string.IsNullOrEmpty(location))
										continue;

									location = location.TrimEnd('\\');

									// 根据注册表名解析年份
									string productNamePart = versionKeyName.Substring(1).Split('.')[0]; // 例如 "24.1" -> "24"
									// "R24.1" gives 24 and year 2024, while an unparsable version
									// gives 2000 and sorts last.
									int year = 2000 + (int.TryParse(productNamePart, out int yy) ? yy : 0);

									autocadProducts.Add((location, year, productKeyName));
								}
							}
						}
					}

					// Ordering is stable, so among products with the same year the first found in
					// registry order wins; only that folder is checked, and no other install is
					// tried if it lacks accoreconsole.exe.
					if (autocadProducts.Count == 0)
						return null;

					// 🔍 按年份排序取最高版本（年份越大越好）
					string latestBasePath = autocadProducts
						.OrderByDescending(c => c.year)
						.First().basePath;

					string accoreExePath = Path.Combine(latestBasePath, "accoreconsole.exe");

					return File.Exists(accoreExePath) ? accoreExePath : null;
				}
			}
			catch (Exception ex)
			{
				// Any registry or IO error is logged and handled like no installation at all.
				LogHelper.Error("FindLatestAccoreConsoleExe错误！", ex);
				return null;
			}
		}

		// 执行 accoreconsole.exe
		private void ExecuteAccoreConsole(string accoreExePath, string dxfPath, string scriptPath)
		{
			// Output is gathered in full for the failure log and also logged line by line as it
			// arrives; it is decoded as UTF-16, and the arguments open the DXF with /i and run the
			// script with /s.
			var fullOutput = new StringBuilder();
			var psi = new ProcessStartInfo
			{
				FileName = accoreExePath,
				Arguments = $"/i \"{dxfPath}\" /s \"{scriptPath}\"",
				UseShellExecute = false,
				RedirectStandardOutput = true,
				CreateNoWindow = true,
				WorkingDirectory = Path.GetDirectoryName(dxfPath),
				StandardOutputEncoding = Encoding.Unicode // 推荐
			};
			LogHelper.Info($"执行CMD命令参数：Arguments：{psi.Arguments}");
			using (var process = new Process())
			{
				process.StartInfo = psi;
				process.OutputDataReceived += (s, e) =>
				{
					if (e.Data != null)
					{
						fullOutput.AppendLine(e.Data);
						this.Process_OutputDataReceived(s, e); // 👈 实时打印
					}
				};

				process.Start();
				// Asynchronous reading must begin after Start, and it keeps the redirected output
				// pipe draining while the wait below blocks.
				process.BeginOutputReadLine();

				// A plot still running after 10 minutes is killed, leaving no PDF.
				bool exited = process.WaitForExit(600000); // 等最多10分钟

				if (exited)
				{
					// A non-zero exit code first replays all collected output into the log and
					// then throws; through ExportPDF, that exception becomes a null result.
					if (process.ExitCode != 0)
					{
						LogHelper.Info($"⚠️ accoreconsole 异常退出，退出码: {process.ExitCode}");
						LogHelper.Info("完整日志回放:");
						LogHelper.Info(fullOutput.ToString());
						throw new Exception($"accoreconsole 异常退出，退出码: {process.ExitCode}");
					}
					else
					{
						LogHelper.Info("✅ 执行成功");
					}
				}
				else
				{
					// After the kill the timeout is thrown like a failed exit, so no PDF path is
					// returned.
					process.Kill(); // 强制杀掉
					LogHelper.Info("❌ 执行超时，进程已强制终止");
					throw new Exception("accoreconsole 执行超时，进程已强制终止");
				}
			}
		}

		private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			// Empty lines still go into the full output kept for the failure log but are not
			// logged here.
			if (!String.IsNullOrEmpty(e.Data))
			{
				LogHelper.Info($"[进程输出]: {e.Data}");
			}
		}

		private class AutoCadInfo
		{
			public string Path { get; set; }      // 比如 C:\Program Files\Autodesk\AutoCAD 2023\
			public int Year { get; set; }      // 2022, 2023, 2024...
			public string Product { get; set; }      // AutoCAD / Map 3D
		}
	}
}
