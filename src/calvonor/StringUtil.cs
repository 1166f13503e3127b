// コレクションからの文字列生成などに使用


namespace calvonor
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Security.Cryptography;


	/// <summary>
	/// 文字列操作ユーテリティ.
	/// </summary>
	public static class StringUtil {
		/// <summary>
		/// パス文字列から、「../」を解決して、フルパスを返す.
		/// </summary>
		/// <returns>正規化パス文字列</returns>
		/// <param name="path">パス.</param>
		public static string pathNormalize( string path )
		{
			// Each pass removes the first '../' with the segment before it, and the loop stops
			// once the first '../' sits at index 0 or 1, leaving it and any later ones as they
			// are.
			for( ; ; ) {

				int pos = path.IndexOf( "../" );
				if( pos >= 2 ) {
					// Searching from pos-2 skips the slash just before '../': for 'a/b/../c', pos
					// is 4, the slash is at 1, start becomes 2, and Remove(2, 5) leaves 'a/c'.
					int start = path.LastIndexOf( "/", pos-2 );
					if( start < 0 ) {
						start = 0;
					}
					else {
						start++;
					}

					path = path.Remove( start, pos+3-start );
				}
				else {
					break;
				}
			}

			return path;
		}

		public static string arrayToString<T>( T[] list, string separator )
		{
			string str = System.String.Empty;
			for( int i = 0; i < list.Length; ++i ) {
				// Each element gets a trailing separator that is cut below, so [1,2,3] with ','
				// gives '1,2,3'.
				str += list[i].ToString() + separator;
			}
			if( str.Length == 0 ) {
				return str;
			}
			return str.Remove( str.Length-separator.Length );	// Last Separator
		}

		public static string toHexString( Color color )
		{
			// Color32 scales each 0-1 channel to 0-255, giving RRGGBBAA in uppercase hex, such as
			// FF0000FF for Color.red.
			Color32 col = (Color32)color;

			StringBuilder code = new StringBuilder();
			code.Append( col.r.ToString("X2") );
			code.Append( col.g.ToString("X2") );
			code.Append( col.b.ToString("X2") );
			code.Append( col.a.ToString("X2") );
			return code.ToString();
		}


		/// <summary>
		/// オブジェクトリストとセパレータ指定で生成される文字列のハッシュ値を返す.
		/// </summary>
		/// <returns>ハッシュ値.</returns>
		/// <param name="list">List.</param>
		/// <param name="separator">Separator.</param>
		/// <param name="crypto">Crypto.</param>
		public static string calcHash( List<object> list, string separator, HashAlgorithm crypto )
		{
			return calcHash( list, separator, crypto, "{0:X2}" );
		}


		public static string calcHash( List<object> list, string separator, HashAlgorithm crypto, string format )
		{
			// Hashes the UTF-8 bytes of the elements' joined ToString text, then writes each hash
			// byte through format.
			string str = arrayToString(list.ToArray(), separator );
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes( str );
			byte[] hash = crypto.ComputeHash( bytes );


			StringBuilder hashString = new StringBuilder();
			for( int i = 0 ; i < hash.Length; i++ ) {
				hashString.AppendFormat( format, hash[i] );
			}

			return hashString.ToString();
		}
	}
}
