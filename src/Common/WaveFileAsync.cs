using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Project.Common
{
	/// <summary>
	/// 非同期で WAVE ファイルの生成を行うユーティリティです。
	/// </summary>
	public static class WaveFileAsync
	{
        private delegate void FileWriteDelegate();
        private const int HEADER_SIZE = 44;

		/// <summary>
		/// 非同期で WAVE ファイルを作成します。
		/// </summary>
		/// <param name="filepath">書き込むファイルのパス。</param>
		/// <param name="samples">データ配列。</param>
		/// <param name="callback">
		/// 非同期操作の完了通知を受け取る <see cref="AsyncCallback"/> デリゲート。
		/// </param>
		public static void Save(
			string filepath,
			List<Int16> samples,
			AsyncCallback callback
		)
		{

			// Task.Run runs CreateWave on a thread-pool thread. Exceptions stay in the task, which
			// is never observed here.
			var task = System.Threading.Tasks.Task.Run(() => CreateWave(filepath, samples));
			if (callback != null) { task.ContinueWith(t => callback(t)); }
		}
        

		/// <summary>
		/// WAVE ファイルを作成する。
		/// </summary>
		/// <param name="filepath"></param>
		/// <param name="samples"></param>
		private static void CreateWave(string filepath, List<Int16> samples)
		{
			// The 44 placeholder bytes come first and the data follows. The header is filled in
			// last because the RIFF size needs the final stream length.
			using (var stream = CreateEmpty(filepath)) {
				ConvertAndWrite(stream, samples);
				WriteHeader(stream, samples.Count);
			}
		}

		/// <summary>
		/// 空の WAVE ファイルを作成する。
		/// </summary>
		/// <param name="filepath"></param>
		/// <returns></returns>
		private static FileStream CreateEmpty(string filepath)
		{
			FileStream fileStream = new FileStream(filepath, FileMode.Create);

			byte emptyByte = new byte();
			for (int i = 0; i < HEADER_SIZE; i++) {
				fileStream.WriteByte(emptyByte);
			}

			return fileStream;
		}

		/// <summary>
		/// 与えられた FileStream にバイト配列を書き込む
		/// </summary>
		/// <param name="fileStream"></param>
		/// <param name="samples"></param>
		private static void ConvertAndWrite(FileStream fileStream, List<Int16> samples)
		{
            Int16[] intData = new Int16[samples.Count];

            Byte[] bytesData = new Byte[samples.Count * 2];

            for (int i = 0; i < samples.Count; ++i)
            {
                intData[i] = samples[i];

                Byte[] byteArr = new Byte[2];
                // BitConverter uses machine byte order, and WAV requires little-endian. Each
                // sample takes 2 bytes, so n samples need 2n bytes.
                byteArr = BitConverter.GetBytes(intData[i]);
                byteArr.CopyTo(bytesData, i * 2);
            }

            fileStream.Write(bytesData, 0, bytesData.Length);
        }

		/// <summary>
		/// 与えられた FileStream にヘッダを書き込む。
		/// </summary>
		/// <param name="fileStream"></param>
		/// <param name="samples"></param>
		private static void WriteHeader(FileStream fileStream, int samples)
		{
            int hz = 16000;
            int channels = 1;
			fileStream.Seek(0, SeekOrigin.Begin);

			Byte[] riff = Encoding.UTF8.GetBytes("RIFF");
			fileStream.Write(riff, 0, 4);

			// RIFF size is the file length minus the 8 bytes of "RIFF" and the size field. For
			// example, 16000 samples give 32044 - 8 = 32036.
			Byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);
			fileStream.Write(chunkSize, 0, 4);

			Byte[] wave = Encoding.UTF8.GetBytes("WAVE");
			fileStream.Write(wave, 0, 4);

			Byte[] fmt = Encoding.UTF8.GetBytes("fmt ");
			fileStream.Write(fmt, 0, 4);

			Byte[] subChunk1 = BitConverter.GetBytes(16);
			fileStream.Write(subChunk1, 0, 4);

			UInt16 one = 1;

			Byte[] audioFormat = BitConverter.GetBytes(one);
			fileStream.Write(audioFormat, 0, 2);

			// GetBytes(int) yields 4 bytes, and only the first 2 are written. On little-endian
			// platforms these are the low bytes.
			Byte[] numChannels = BitConverter.GetBytes(channels);
			fileStream.Write(numChannels, 0, 2);

			Byte[] sampleRate = BitConverter.GetBytes(hz);
			fileStream.Write(sampleRate, 0, 4);

			// 16000 Hz * 1 channel * 2 bytes = 32000 bytes per second. These values must match the
			// 16 kHz mono 16-bit capture.
			Byte[] byteRate = BitConverter.GetBytes(hz * channels * 2);
			fileStream.Write(byteRate, 0, 4);

			UInt16 blockAlign = (ushort)(channels * 2);
			fileStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

			Byte[] bitsPerSample = BitConverter.GetBytes((ushort)16);
			fileStream.Write(bitsPerSample, 0, 2);

			Byte[] dataString = Encoding.UTF8.GetBytes("data");
			fileStream.Write(dataString, 0, 4);

			Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
			fileStream.Write(subChunk2, 0, 4);
		}
	}
}
