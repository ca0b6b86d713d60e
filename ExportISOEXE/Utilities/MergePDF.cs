/*
 * Combines several PDF files into one with PdfSharp: paths are sorted in numeric-aware order, then
 * each existing file is opened for import and its pages are appended to a new document, which is
 * saved and logged; failures are logged and rethrown.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace ExportISOEXE.Utilities
{
    public class MergePDF
    {
        public static void ExecuteMergePDF(List<string> pdfFiles, string outputPath)
        {
            // An empty list writes no file; a null list throws here, outside the try, so that
            // error goes unlogged.
            if (pdfFiles.Count == 0)
            {
                return; //无结果
            }

            // The sort inside reorders the caller's list in place.
            try
            {
                // 按文件名自然排序，使 define11.pdf-20240901-20240903.pdf 在 define10.pdf-20240901-20240903.pdf 之后
                pdfFiles.Sort((x, y) => SortHelper.StrCmpLogicalW(x, y));

                // 创建合并后的PDF文档  
                using (PdfDocument outputDocument = new PdfDocument())
                {
                    // 遍历所有PDF文件  
                    foreach (var pdfFile in pdfFiles)
                    {
                        // Missing paths are skipped without notice, so the saved file may hold
                        // fewer pages than expected.
                        if (File.Exists(pdfFile))
                        {
                            // Import mode is what lets these pages be added to another document.
                            using (PdfDocument inputDocument = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import))
                            {
                                // 遍历PDF文件的所有页面，并添加到输出文档中  
                                foreach (PdfPage page in inputDocument.Pages)
                                {
                                    outputDocument.AddPage(page);
                                }
                            }
                        }
                    }

                    // 保存合并后的PDF文档
                    outputDocument.Save(outputPath);

                    RenvaZa.Log.LogHelper.Info("合并pdf完成：" + outputPath);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and passed on to the caller.
                RenvaZa.Log.LogHelper.Error("合并pdf失败！", ex);
                throw;
            }
        }
    }
}
