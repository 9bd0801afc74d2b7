using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using System;
using System.IO;

namespace IxroVo.CoreLibrary.CacheLib
{
	/// <summary>
	/// 数据缓存读写操作类
	/// </summary>
	public static class DataCache
	{
		#region 存在缓存数据
		/// <summary>
		/// 存在缓存数据
		/// </summary>
		/// <param name="iCacheDataDirectory">缓存数据目录</param>
		/// <param name="iFileName">文件名</param>
		/// <returns>true:存在，false:不存在</returns>
		public static bool ExsitsCacheData(string iCacheDataDirectory, string iFileName)
		{
			try
			{
				// The path is directory + account + \name.data with no separator before the
				// account, so the directory must end with a backslash, as DownloadDataDirectory
				// does.
				return File.Exists(string.Format(@"{0}{1}\{2}.data", iCacheDataDirectory, ConfigBase.UserAccount, iFileName));
			}
			catch (Exception ex)
			{
				// Failures are logged and reported as "not present" rather than thrown.
				LogHelper.Error(ex);
				return false;
			}
		}
		#endregion
		
		#region 保存缓存数据
		/// <summary>
		/// 保存缓存数据XML格式化字符串
		/// </summary>
		/// <param name="iCacheDataDirectory">缓存数据存放目录</param>
		/// <param name="iFileName">文件名</param>
		/// <param name="iCacheData">要保存的缓存数据</param>
		/// <param name="isEncrypt">是否加密,true加密</param>
		public static void SaveCacheData(string iCacheDataDirectory, string iFileName, string iCacheData,bool isEncrypt=false)
		{
			try
			{
				// Cache files are separated per logged-in account, so UserAccount must be set
				// before saving; an empty account writes into the directory itself.
				string fileDirectory = iCacheDataDirectory + ConfigBase.UserAccount;
				if (!Directory.Exists(fileDirectory))
				{
					Directory.CreateDirectory(fileDirectory);
				}
				if (isEncrypt)
				{
					// Encryption applies only when the caller asks for it; a reader must pass the
					// same flag or get the raw text back.
					iCacheData = DESEncryptHelper.Encrypt(iCacheData);
				}
				// The file name may hold a subfolder (APIHelper's key is md5(method)\md5(query)),
				// which is created here. WriteAllText overwrites any existing file of the same
				// name, so the last save wins.
				string filePath = string.Format(@"{0}\{1}.data", fileDirectory, iFileName);
				Directory.CreateDirectory(filePath.Substring(0, filePath.LastIndexOf('\\')));
				File.WriteAllText(filePath, iCacheData);
			}
			catch (Exception ex)
			{
				// Write errors are only logged, and the caller gets no signal that the save
				// failed.
				LogHelper.Error(ex);
			}
		}
		#endregion

		#region 从本地读取缓存数据
		/// <summary>
		/// 从本地读取缓存数据
		/// </summary>
		/// <param name="iCacheDataDirectory">缓存数据存放目录</param>
		/// <param name="iFileName">文件名</param>
		/// <param name="isEncrypt">是否加密,true加密</param>
		public static string ReadCacheData(string iCacheDataDirectory, string iFileName,bool isEncrypt=false)
		{
			try
			{
				// Unlike Exsits and Save, this path inserts a backslash after the directory. With
				// a trailing-backslash directory, Windows path handling usually tolerates the
				// doubled separator.
				string filePath = string.Format(@"{0}\{1}\{2}.data", iCacheDataDirectory, ConfigBase.UserAccount, iFileName);
				if (File.Exists(filePath))
				{
					string fileData = File.ReadAllText(filePath);
					if (isEncrypt)
					{
						// If the file was saved unencrypted but is read with isEncrypt true,
						// decryption will likely throw. That exception is caught below and turns
						// into an empty result.
						fileData = DESEncryptHelper.Decrypt(fileData);
					}
					return fileData;
				}
				else
				{
					// A missing file and a read failure both return an empty string, so callers
					// cannot tell "no cache" from "unreadable cache".
					return string.Empty;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex);
				return string.Empty;
			}
		}
		#endregion

		#region 删除缓存数据
		/// <summary>
		/// 删除缓存数据
		/// </summary>
		/// <param name="iCacheDataDirectory">缓存数据存放目录</param>
		/// <param name="iFileName">文件名</param>
		public static void DeleteCacheData(string iCacheDataDirectory, string iFileName)
		{
			try
			{
				string filePath = string.Format(@"{0}\{1}\{2}.data", iCacheDataDirectory, ConfigBase.UserAccount, iFileName);
				if (File.Exists(filePath))
				{
					// Deleting a file that does not exist is a no-op because of the existence
					// check; other errors are logged and swallowed.
					File.Delete(filePath);
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex);
			}
		}
		#endregion

		#region 删除缓存目录
		/// <summary>
		/// 删除缓存目录（如某个接口方法的全部缓存数据）
		/// </summary>
		/// <param name="iCacheDataDirectory">缓存数据存放目录</param>
		/// <param name="iDirName">目录名</param>
		public static void DeleteCacheDir(string iCacheDataDirectory, string iDirName)
		{
			try
			{
				string dirPath = string.Format(@"{0}\{1}\{2}", iCacheDataDirectory, ConfigBase.UserAccount, iDirName);
				if (Directory.Exists(dirPath))
				{
					Directory.Delete(dirPath, true);
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex);
			}
		}
		#endregion
	}
}
