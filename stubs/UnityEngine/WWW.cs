// Stand-in for Unity's WWW and WWWForm: requests go out for real over HTTP; yielding a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = "----UnityForm" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"")); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		// Fields alone go url-encoded; any binary part makes the whole form multipart.
		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				for (int i = 0; i < fields.Count; i++)
				{
					var f = fields[i];
					if (!multipart)
					{
						Write((i > 0 ? "&" : string.Empty) + WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)));
						continue;
					}
					Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : string.Empty) + "\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length);
					Write("\r\n");
				}
				if (multipart) Write("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			// Headers are only added when there is a body, whereas Unity's WWW sets them on GET
			// requests as well.
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
				{
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
				{
					_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = (e.InnerException ?? e).Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? _error : null; } }
		/// <summary>
		/// Always decoded as UTF-8, while Unity's WWW picks the encoding from the response's
		/// charset.
		/// </summary>
		public string text { get { return isDone ? Encoding.UTF8.GetString(_bytes) : string.Empty; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>
		/// Does nothing here; Unity's Dispose aborts a running request, while this task always runs
		/// to its end.
		/// </summary>
		public void Dispose() { }
	}
}
