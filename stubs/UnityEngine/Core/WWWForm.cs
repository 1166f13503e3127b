// Stands in for Unity's UnityEngine.WWWForm: a form body, url-encoded, or multipart once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	/// <summary>Form fields for a POST.</summary>
	public class WWWForm
	{
		sealed class Field
		{
			public string name;
			public byte[] data;
			public string fileName;
			public string mimeType;
		}

		readonly List<Field> m_Fields = new List<Field>();
		readonly string m_Boundary = Guid.NewGuid().ToString("N");
		bool m_Multipart;

		/// <summary>Adds a text field.</summary>
		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new Field { name = fieldName, data = Encoding.UTF8.GetBytes(value ?? "") });
		}

		/// <summary>Adds a file field; the form becomes multipart.</summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_Multipart = true;
			m_Fields.Add(new Field { name = fieldName, data = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		/// <summary>The Content-Type header the body needs.</summary>
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded";
				return result;
			}
		}

		/// <summary>The body (empty when there are no fields).</summary>
		public byte[] data
		{
			get
			{
				if (!m_Multipart)
				{
					List<string> pairs = new List<string>();
					foreach (Field f in m_Fields)
					{
						pairs.Add(WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)));
					}
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				MemoryStream body = new MemoryStream();
				foreach (Field f in m_Fields)
				{
					string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
					head += f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType : "\r\nContent-Type: text/plain; charset=utf-8";
					Write(body, head + "\r\n\r\n");
					body.Write(f.data, 0, f.data.Length);
					Write(body, "\r\n");
				}
				Write(body, "--" + m_Boundary + "--\r\n");
				return body.ToArray();
			}
		}

		static void Write(MemoryStream stream, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
