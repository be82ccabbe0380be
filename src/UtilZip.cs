/*
 * Compresses and decompresses whole byte arrays in GZip format in memory, copying chunks through
 * one static 512000-byte buffer shared by both methods and every call. Each method logs an error
 * and returns null for null or empty input, or when a stream throws. Callers must therefore check
 * for null.
 */
using System.IO;
using UnityEngine;
using System.IO.Compression;
using System;

// ********************************************************************************
// 
//     圧縮ユーティリティクラス
// 
// ********************************************************************************
public static class UtilZip
{
	private static byte[] GZIP_IO_BUFFER = new byte[ 512000 ];

	/// <summary>
	/// 圧縮する
	/// </summary>
	public static byte[] CompressGZip( byte[] bytes ) 
	{
		if ( bytes == null || bytes.LongLength == 0 )
		{
			Debug.LogError( "CompressGZip: Null or Empty" );
			return null;
		}

		try
		{
			using ( MemoryStream memOutput = new MemoryStream() )
			{
				using ( MemoryStream memInput = new MemoryStream( bytes ) )
				{
					// The GZipStream must be disposed before ToArray below, because disposing
					// writes the final block and trailer. Disposing it also closes memOutput, but
					// MemoryStream.ToArray still works on a closed stream.
					using ( GZipStream gzipStream = new GZipStream( memOutput, CompressionMode.Compress ) )
					{
						while ( true )
						{
							int nReadSize = memInput.Read( GZIP_IO_BUFFER, 0, GZIP_IO_BUFFER.Length );
							if ( nReadSize == 0 ) break;

							gzipStream.Write( GZIP_IO_BUFFER, 0, nReadSize );
						}
					}
				}

				return memOutput.ToArray();
			}
		}
		catch ( Exception ex )
		{
			Debug.LogError( "CompressGZip: Error\n" + ex );
		}

		return null;
	}

	/// <summary>
	/// 解凍する
	/// </summary>
	public static byte[] DecompressGZip( byte[] bytes )
	{
		if( bytes == null || bytes.LongLength == 0 )
		{
			Debug.LogError( "DecompressGZip: Null or Empty" );
			return null;
		}

		try
		{
			using( MemoryStream memOutput = new MemoryStream() )
			{
				using( MemoryStream memInput = new MemoryStream( bytes ) )
				{
					using( GZipStream gzipStream = new GZipStream( memInput, CompressionMode.Decompress ) )
					{
						while( true )
						{
							// Read returns 0 once the compressed data ends. Invalid GZip data
							// makes it throw instead, and the catch turns that into a logged null.
							int nReadSize = gzipStream.Read( GZIP_IO_BUFFER, 0, GZIP_IO_BUFFER.Length );
							if( nReadSize == 0 ) break;

							memOutput.Write( GZIP_IO_BUFFER, 0, nReadSize );
						}
					}
				}

				return memOutput.ToArray();
			}
		}
		catch( Exception ex )
		{
			Debug.LogError( "DecompressGZip: Error\n" + ex );
		}

		return null;
	}
}
