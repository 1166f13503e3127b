/*
 * Splits CSV text into records and records into trimmed columns. A field in double quotes is kept
 * whole when the quote follows a comma. Cells parse as ints, with empty meaning 0.
 */
using System;
using System.Collections.Generic;


namespace calvonor
{
	/// <summary>
	/// CSV関連のユーティリティ
	/// </summary>
	public class CsvUtil 
	{
		/// <summary>
		/// 指定されたテキストを splitToRecord(i_Text,null)を呼び出す
		/// </summary>
		/// <param name="i_Text">変換対象のテキスト</param>
		/// <returns>String[]</returns>
		public static string[] splitToRecord( string i_Text )
		{
			return splitToRecord(i_Text,null);
		}
	
		/// <summary>
		/// 指定されたテキストをCSVデータの各レコードに分割する
		/// </summary>
		/// <param name="i_Text">変換対象のテキスト</param>
		/// <param name="i_Commentator">コメントを行うのに使用する文字列または文字。この値を指定した場合、i_Text内に指定した文字列または文字から、行末までが無視される</param>
		/// <returns>String[]</returns>
		public static string[] splitToRecord( string i_Text ,String i_Commentator)
		{
			List<string> list = new List<string>();
			char[] chars = i_Text.ToCharArray();
			
						
			// Each pass collects one record up to '\n' and leaves t on that newline, so the loop's
			// t++ moves to the next line. Example: "a,b\n\nc\n" gives "a,b", "" and "c"; a blank
			// line yields an empty record, and a final newline adds none.
			for (int t=0 ; t<chars.Length ; t++) {
				int j = t;
				bool line_is_no_content = true;
				string one_line = string.Empty;
				while (j<chars.Length && chars[j] != '\n') {
					if (line_is_no_content && chars[j] != ',') line_is_no_content = false;
					// A quote right after a comma copies everything, newlines included, up to a
					// quote followed by a comma. A quote at position 0 is not treated this way.
					if (j>0 && chars[j] == '"' && chars[j-1] == ',') {
						one_line += chars[j];
						j++;
						while (j+1<chars.Length && (chars[j] != '"' || chars[j+1] != ',')) {
							one_line += chars[j];
							j++;
						}
					}
					one_line += chars[j];
					j++;
				}
				t = j;
				// Text from the comment string to the end of the record is dropped; a record left
				// with no text is dropped whole.
				if(i_Commentator!=null && one_line.IndexOf(i_Commentator) != -1) {
					one_line = one_line.Substring(0, one_line.IndexOf(i_Commentator));
					if (one_line.Trim().Length == 0) continue;
				}
				
				// Trim also strips the '\r' of CRLF line ends.
				one_line = one_line.Trim();
				list.Add(one_line);
			}
			return list.ToArray();
		}

		
		/// <summary>
		/// 指定された行をCSVデータの各カラムに分割する
		/// </summary>
		/// <param name="i_Record">指定行</param>
		/// <returns>String[]</returns>
		public static string[] splitToColumn( string i_Record )
		{
			List<string> list = new List<string>();
			char[] chars = i_Record.ToCharArray();
			
			// Example: a,"b,c",d gives "a", "b,c" and "d". A leading comma gives an empty first
			// column, and a trailing comma adds no empty column.
			for (int t=0 ; t<chars.Length ; t++) {
				int j = t;
				string one_column = string.Empty;
				while (j<chars.Length && chars[j] != ',') {
					// Skips the opening quote and copies up to a quote followed by a comma, or
					// until only the final character remains. It then steps over the closing quote
					// and ends the column, so the quotes are dropped.
					if (j>0 && chars[j] == '"' && chars[j-1] == ',') {
						j++;
						while (j+1<chars.Length && (chars[j] != '"' || chars[j+1] != ',')) {
							one_column += chars[j];
							j++;
						}
						j++;
						break;
					}
					one_column += chars[j];
					j++;
				}
				t = j;
				
				one_column = one_column.Trim();
				list.Add(one_column);
			}
			
			return list.ToArray();
		}

		/// <summary>
		/// 文字列を整数に変換
		/// </summary>
		/// <param name="i_Value">変換対象の文字列</param>
		/// <returns>変換結果</returns>
		public static int IntCellValue( string i_Value )
		{
			if ( string.IsNullOrEmpty( i_Value ) ) {
				return 0;
			}
			
			// Throws FormatException for non-numeric text and OverflowException outside the int
			// range.
			return int.Parse( i_Value );
		}
	}
}
