/*
 * Fetches a URL over HTTP and returns the response body as a string. A caller gives a URL and,
 * optionally, Basic credentials, may set RawPostVars, then calls RequestHTML. RequestHTML sends a
 * POST with an ASCII body when RawPostVars is non-empty and a GET otherwise. It reads the reply in
 * 256-byte chunks decoded as UTF-8, and rethrows creation and response failures as plain
 * exceptions with the original message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace EVDEFEN.Commons.Core.Net.Protocols
{
	public class HttpInspector
	{
		private string _url;
		private string _user;
		private string _pass;
		private string _rawPostVars;

		public HttpInspector(string url, string user, string pass)
		{
			_pass = pass;
			_url = url;
			_user = user;
			// The empty default keeps RequestHTML a GET until RawPostVars is set.
			_rawPostVars = "";
		}

		public HttpInspector(string url)
		{
			_url = url;
			_pass = "";
			_user = "";
			_rawPostVars = "";
		}

		public string Url { get { return _url; } }

		public string User { get { return _user; } }

		public string Password { get { return _pass; } }

		public string RawPostVars { get { return _rawPostVars; } set { _rawPostVars = value; } }

		public string RequestHTML()
		{
			HttpWebRequest request;
			CredentialCache credCache;
			HttpWebResponse webResponse;
			Stream respStream;
			byte[] readBuff;
			int rcnt;
			string html;

			try { request = (HttpWebRequest)WebRequest.Create(_url); }
			catch (Exception e) { throw new Exception("Erro ao criar URL. Description: " + e.Message); }

			request.AllowAutoRedirect = true;
			request.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/msword, application/vnd.ms-powerpoint, application/vnd.ms-excel, */*";

			// PostVars
			if (_rawPostVars.Length > 0)
			{
				request.Method = "POST";
				request.ContentType = "text/xml; charset=us-ascii";
				byte[] bytes = Encoding.ASCII.GetBytes(_rawPostVars);
				// ASCII encodes one byte per character, and the length is set before the request
				// stream is opened.
				request.ContentLength = bytes.Length;
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();
			}

			credCache = new CredentialCache();
			// The credentials apply only to this exact URL under the Basic scheme.
			credCache.Add(new Uri(_url), "Basic", new NetworkCredential(_user, _pass));
			request.Credentials = credCache;

			try { webResponse = (HttpWebResponse)request.GetResponse(); }
			catch (Exception e) { throw new Exception("Erro ao criar HttpWebResponse. Description: " + e.Message); }

			respStream = webResponse.GetResponseStream();
			readBuff = new byte[256];
			html = "";

			// A stateful Decoder holds a multi-byte sequence split across two reads until the next
			// chunk arrives.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			char[] charBuff = new char[Encoding.UTF8.GetMaxCharCount(256)];

			do
			{
				rcnt = respStream.Read(readBuff, 0, 256);
				// Passing flush when rcnt is 0 emits any bytes still held at end of stream.
				int ccnt = decoder.GetChars(readBuff, 0, rcnt, charBuff, 0, rcnt == 0);
				html += new string(charBuff, 0, ccnt);
			}
			while (rcnt > 0);

			respStream.Close();

			return (html);
		}
	}

}
