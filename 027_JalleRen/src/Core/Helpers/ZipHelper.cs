/*
 * Builds zip archives from a folder's files or from a list of paths, storing each file as one
 * entry named by its file name alone. Each file is read whole into memory, its CRC is computed,
 * and it is then written in 1 MiB pieces with optional progress after each piece.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace JalleRen.Core.Helpers
{
	/// <summary>
	/// 压缩文件
	/// </summary>
	public class ZipHelper
	{
		/// <summary>
		///  压缩文件
		/// </summary>
		/// <param name="folderPath">要压缩的文件夹路径</param>
		/// <param name="zipPath">压缩文件保存路径</param>
		public static void ZipFolder(string folderPath, string zipPath)
		{
			// A missing folder returns before the archive file is created.
			if (!Directory.Exists(folderPath)) return;
			using (FileStream stream = File.Create(zipPath))
			{
				using (ZipOutputStream zipStream = new ZipOutputStream(stream))
				{
					ZipFolder(folderPath, zipStream);
				}
			}
		}

		public static void ZipFiles(List<string> filenames,string zipPath,Action<string, double> progress = null)
		{
			using (FileStream stream = File.Create(zipPath))
			{
				using (ZipOutputStream zipStream = new ZipOutputStream(stream))
				{
					// Missing paths are skipped, so the archive can end up empty, and two files
					// with the same name give two entries with that name.
					foreach (var file in filenames)
					{
						if (File.Exists(file))
						{
							ZipFile(file, zipStream, p =>
							{
								// The per-file fraction is passed on together with the file path,
								// so progress starts again for each file.
								progress?.Invoke(file,p);
							});
						}
					}
				}
			}
		}

		/// <summary>
		/// 压缩文件夹
		/// </summary>
		/// <param name="folderPath">要压缩的文件夹路径</param>
		/// <param name="zipStream">压缩输出流</param>
		private static void ZipFolder(string folderPath, ZipOutputStream zipStream)
		{
			if (Directory.Exists(folderPath))
			{
				// Directory.GetFiles lists only the folder's top level, so subfolders are not
				// included.
				foreach (string file in Directory.GetFiles(folderPath))
				{
					if (File.Exists(file))
					{
						ZipFile(file, zipStream);
					}
				}
			}
		}

		/// <summary>
		/// 压缩文件
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="zipStream"></param>
		private static void ZipFile(string filePath, ZipOutputStream zipStream,Action<double> progress = null)
		{
			#region 这里循环读写压缩文件，是因为会出现大文件异常
			Crc32 crc = new Crc32();
			using (FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				long fileLen = fStream.Length;
				int packBuffSize = 1024 * 1024;//将文件按照一兆分割压缩， 超出部分写入第二个压缩块
				// j counts the 1 MiB pieces: a 2.5 MiB file gives 3, written as 1, 1 and 0.5 MiB
				// with progress 1/3, 2/3 and 1, while an empty file gives 0, so nothing is written
				// and no progress is reported.
				int j = (int)Math.Ceiling((fileLen * 1.0 / packBuffSize));
				byte[] buffer = new byte[fileLen];
				string fName = Path.GetFileName(filePath);
				fStream.Read(buffer, 0, buffer.Length);

				ZipEntry entry = new ZipEntry(fName);
				entry.DateTime = DateTime.Now;
				entry.Size = fileLen;
				crc.Reset();
				crc.Update(buffer);
				entry.Crc = crc.Value;
				// Size and CRC are set from the whole buffer before PutNextEntry, so the entry
				// header already holds them when the data follows.
				zipStream.PutNextEntry(entry);
				for (int i = 0; i < j; i++)
				{
					long size = fileLen - (i * packBuffSize);
					if (size < packBuffSize)
					{
						zipStream.Write(buffer, i * packBuffSize, (int)size);
					}
					else
					{
						zipStream.Write(buffer, i * packBuffSize, packBuffSize);
					}

					progress?.Invoke((i + 1) * 1.0 / j);
				}
			}
			#endregion
		}
	}
}
