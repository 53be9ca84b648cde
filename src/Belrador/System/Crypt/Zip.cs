/*
 * Packs strings, byte arrays and string-keyed maps into password-protected zip archives held in
 * memory, and unpacks them again, using SharpZipLib. Packing writes each input as a named entry
 * through a ZipOutputStream over a MemoryStream, then turns off stream ownership before Close so
 * the archive is finished while the MemoryStream stays usable for ToArray. Unpacking walks entries
 * with ZipInputStream, or ZipFile for files. UnzipEach and UnzipFile copy through the shared
 * static buffer while holding a lock on it. With no password given, Unzip falls back to
 * ClientInfo.MasterPassword and the byte and string ToZip overloads fall back to
 * ClientInfo.UserToken.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

namespace Belrador.System.Crypt
{
	/// <summary>
	/// zip圧縮を提供するクラス
	/// </summary>
	public class Zip
	{
        /// <summary>
        /// 解凍用バッファサイズ
        /// </summary>
        private static int m_bufferSize = 4096;

        /// <summary>
        /// Setting this replaces the shared copy buffer with a new array of the given size, and
        /// later copies in UnzipEach and UnzipFile use it. A negative value throws when the array
        /// is allocated. The static initializers run in order, so the buffer starts at 4096 bytes.
        /// </summary>
        public static int BufferSize
        {
            get
            {
                return m_bufferSize;
            }
            set
            {
                m_bufferSize = value;
                m_buffer = new byte[m_bufferSize];
            }
        }

        /// <summary>
        /// 解凍用バッファ
        /// </summary>
        private static byte[] m_buffer = new byte[m_bufferSize];

		/// <summary>
		/// Unzips the specified zipped.
		/// </summary>
		/// <returns>The unzip.</returns>
		/// <param name="zipped">Zipped.</param>
		/// <param name="password">Password.</param>
		public static byte[] Unzip(byte[] zipped, string password = null)
		{
			// Stays empty when the archive has no entry, so an empty array means nothing was
			// found.
			byte[] data = new byte[0];
			MemoryStream zippedStream = new MemoryStream( zipped );
			ZipInputStream unzippedStream = new ZipInputStream (zippedStream);
			unzippedStream.Password = password ?? ClientInfo.MasterPassword;
			// Only the first entry is read, and any later entries are ignored.
			ZipEntry entry = unzippedStream.GetNextEntry ();

			if (entry != null)
			{
	            lock (m_buffer)
	            {
	                using (MemoryStream unzipStream = new MemoryStream())
	                {
	                    // The copy stops at the end of the current entry, and it uses its own
	                    // 1024-byte scratch array rather than the shared buffer.
	                    StreamUtils.Copy(unzippedStream, unzipStream, new byte[1024]);
	                    data = unzipStream.ToArray();
	                    unzipStream.Close();
	                }
	            }
			}

			unzippedStream.Close();
			zippedStream.Close();
			return data;
		}

		/// <summary>
		/// 文字列をzip化してbyteにする
		/// </summary>
		/// <returns>The zip.</returns>
		/// <param name="sourceString">zip化する文字列.</param>
		/// <param name="password">Password.</param>
		public static byte[] ToZip(string sourceString, string password = null)
		{
			// The string goes in as UTF-8, so a two-character string with one accented letter
			// becomes three bytes.
			return Belrador.System.Crypt.Zip.ToZip(global::System.Text.Encoding.UTF8.GetBytes(sourceString), password);
		}

		/// <summary>
		/// byte配列をzip化してbyteにする
		/// </summary>
		/// <returns>The zip.</returns>
		/// <param name="source">zip化するbyte配列.</param>
		/// <param name="password">Password.</param>
		public static byte[] ToZip(byte[] source, string password = null)
		{
			MemoryStream sourceStream = new MemoryStream (source);
			using (MemoryStream zipStream = new MemoryStream ())
			{
				using (ZipOutputStream zipOutputStream = new ZipOutputStream (zipStream))
				{
					// Unzip reads this back only if it is given the same password that was used
					// here.
					zipOutputStream.Password = password ?? (string)ClientInfo.UserToken;
					// The single entry's name is fixed, and Unzip ignores names and reads the
					// first entry, so Unzip reverses this overload.
					ZipEntry entry = new ZipEntry ("zipEntry");
					zipOutputStream.PutNextEntry (entry);
					StreamUtils.Copy (sourceStream, zipOutputStream, new byte[1048]);
					zipOutputStream.CloseEntry ();

					//不要なのでStreamを切る
					zipOutputStream.IsStreamOwner = false;
					// Close writes the archive's trailing directory. Because IsStreamOwner is off,
					// it leaves zipStream open, and ToArray then returns the complete archive.
					zipOutputStream.Close ();
					return zipStream.ToArray ();
				}
			}
		}

		/// <summary>
		/// 購入検証時の特殊zip
		/// 　・entryに入る文字列はzip化される前の物
		/// </summary>
		/// <param name="mstShopCode">Mst shop code.</param>
		/// <param name="purchaseToken">Purchase token.</param>
		/// <param name="receiptDateBase64">Receipt date base64.</param>
		public static byte[] ToZipAfterPayment(string mstShopCode, string purchaseToken, string receiptDateBase64)
		{
			// Index i of streams, of entries and of the write loop must refer to the same field,
			// so the three arrays keep this order.
			MemoryStream[] streams = new MemoryStream[3];
			streams[0] = new MemoryStream (global::System.Text.Encoding.UTF8.GetBytes (mstShopCode));
			streams[1] = new MemoryStream (global::System.Text.Encoding.UTF8.GetBytes (purchaseToken));
			streams[2] = new MemoryStream (global::System.Text.Encoding.UTF8.GetBytes (receiptDateBase64));

			ZipEntry[] entries = new ZipEntry[3];
			entries [0] = new ZipEntry ("mst_shop_code");
			entries [1] = new ZipEntry ("purchase_token");
			entries [2] = new ZipEntry ("receipt_data");


			//streamへの圧縮
			MemoryStream zipStream = new MemoryStream ();
			ZipOutputStream zipOutputStream = new ZipOutputStream (zipStream);
			zipOutputStream.Password = ClientInfo.UserToken.Value; //暗号化する場合をセット
			// Entries get no Zip64 extensions, so each must fit within the classic 32-bit zip size
			// limits.
			zipOutputStream.UseZip64 = UseZip64.Off; // 未使用
			for (int i = 0; i < 3; i++)
			{
				zipOutputStream.PutNextEntry (entries[i]);
				StreamUtils.Copy (streams[i], zipOutputStream, new byte[2048]);
			zipOutputStream.CloseEntry ();
			}

			//不要なのでStreamを切る
			zipOutputStream.IsStreamOwner = false;
			zipOutputStream.Close ();
			return zipStream.ToArray ();
		}

		/// <summary>
		/// Dictionaryをzip化してbyteにする
		/// </summary>
		/// <returns>The zip.</returns>
		/// <param name="zippedParams">zip化するDictionary.</param>
		public static byte[] ToZip(Dictionary<string, object> zippedParams)
		{
			MemoryStream[] streams = new MemoryStream[zippedParams.Count];
			int cm = 0;
			// Keys are enumerated here and again for the entries. With the dictionary unchanged in
			// between, both passes give the same order, so streams[i] belongs to entries[i].
			foreach (string k in zippedParams.Keys)
			{
				var v = zippedParams[k];
				byte[] stream = null;
				// The type test is exact. Only string, stored as UTF-8, and byte[], stored as is,
				// are accepted. A value of any other type throws NotSupportedException, and a null
				// value throws from GetType. Example: {"id": "7", "blob": a 3-byte array} gives an
				// entry "id" with one byte and an entry "blob" with three.
				if (v.GetType () == typeof(string))
				{
					stream = global::System.Text.Encoding.UTF8.GetBytes ((string)v);
				}
				else if (v.GetType () == typeof(byte[]))
				{
					stream = (byte[])v;
				}
				else
				{
					throw new NotSupportedException ();
				}
				streams [cm] = new MemoryStream (stream);
				cm++;
			}

			ZipEntry[] entries = new ZipEntry[zippedParams.Count];
			int em = 0;
			foreach (string k in zippedParams.Keys)
			{
				entries[em] = new ZipEntry (k);
				em++;
			}

			//streamへの圧縮
			MemoryStream zipStream = new MemoryStream ();
			ZipOutputStream zipOutputStream = new ZipOutputStream (zipStream);
			zipOutputStream.Password = ClientInfo.UserToken.Value; //暗号化する場合をセット
			zipOutputStream.UseZip64 = UseZip64.Off; // 未使用
			int sm = 0;
			foreach(ZipEntry e in entries)
			{
				zipOutputStream.PutNextEntry (e);
				StreamUtils.Copy (streams[sm], zipOutputStream, new byte[2048]);
				zipOutputStream.CloseEntry ();
				sm++;
			}

			//不要なのでStreamを切る
			zipOutputStream.IsStreamOwner = false;
			zipOutputStream.Close ();
			return zipStream.ToArray ();
		}

		/// <summary>
		/// zip内の各エントリを解凍して処理に渡す
		/// </summary>
		/// <param name="zipped">Zipped.</param>
		/// <param name="unzippedDataProcessor">Unzipped data processor.</param>
		public static void UnzipEach(byte[] zipped, Action<string, byte[]> unzippedDataProcessor)
		{
			// Each entry is handed to the callback as its name and a fresh byte array, in archive
			// order. For archives built by the dictionary overload, the names are its keys.
			MemoryStream zippedStream = new MemoryStream( zipped );
			ZipInputStream unzippedStream = new ZipInputStream(zippedStream);
			ZipEntry entry;
			while ((entry = unzippedStream.GetNextEntry ()) != null)
			{
                using (MemoryStream outputStream = new MemoryStream())
                {
                    // The callback runs while the lock on the shared buffer is held, so other
                    // threads that need the buffer wait until the callback returns.
                    lock (m_buffer)
                    {
                        StreamUtils.Copy(unzippedStream, outputStream, m_buffer);
                        byte[] data = outputStream.ToArray();
                        unzippedDataProcessor(entry.Name, data);
                        outputStream.Close();
                    }
                }
			}
			unzippedStream.Close();
			zippedStream.Close ();
		}

		/// <summary>
		/// ファイルを解凍する
		/// </summary>
		/// <param name="zipPath">圧縮ファイルパス</param>
		/// <param name="savePath">解凍されたデータの書き込み先</param>
		public static void UnzipFile(string zipPath, string savePath)
		{
			// Every entry is written to the same savePath, and File.Create truncates the file each
			// time, so after several entries the file holds only the last entry's data.
			using (FileStream inputStream = File.OpenRead(zipPath))
			{
				ZipFile zf = new ZipFile(inputStream);
				foreach (ZipEntry entry in zf)
				{
                    lock (m_buffer)
                    {
                        using (FileStream outputStream = File.Create(savePath))
                        {
                            Stream extractStream = zf.GetInputStream(entry);
                            StreamUtils.Copy(extractStream, outputStream, m_buffer);
                        }
                    }
                }
			}
		
		}

		/// <summary>
		/// Gets the count of contents.
		/// </summary>
		/// <returns>The count of contents.</returns>
		/// <param name="zipped">Zipped.</param>
		public static int ContentsCount(byte[] zipped)
		{
			MemoryStream zippedStream = new MemoryStream( zipped );
			ZipInputStream unzippedStream = new ZipInputStream(zippedStream);
			int entryCount = 0;
			// Counts entries by walking the local headers one after another. An archive with no
			// entries gives 0.
			while (unzippedStream.GetNextEntry () != null)
			{
				entryCount++;
			}
			return entryCount;
		}
	}
}
