using System;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{   
	public class HttpInspector	
	{
		#region "Variáveis Globais"

		private string _url;
		private string _user;
		private string _pass;		
		private string _rawPostVars;

		#endregion

		public HttpInspector(string url, string user, string pass) {
            _pass = pass;
            _url = url;
            _user = user;
            _rawPostVars = "";
        } // HttpInspector

        public HttpInspector(string url) {			
			_url = url;
			_pass = "";
			_user = "";
			_rawPostVars = "";
		} // HttpInspector

		public string Url {
			get { return _url; }
		}

		public string User {
			get { return _user; }
		}

		public string Password {
			get { return _pass; }
		}

		/*
		 * RawPostVars
		 * 
		 * Conteúdo enviado no corpo da requisição. Quando não informado nada na propriedade, o inspector entende que o modo requisição do HttpWebRequest será o GET; caso contrário será o POST.
		 */

		public string RawPostVars {
			get { return _rawPostVars; }
			set {				
				_rawPostVars = value;
			}
		}

        /*
		 * RequestHTML
		 * 
		 * Este é o método mais comum para ser utilizado. Basicamente irá criar uma instância de HttpWebRequest e retornará o código fonte da página requisitada.
		 */

        public string RequestHTML() {
            HttpWebRequest myWebRequest;

            try {
                myWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            } catch (Exception e) {
                throw new Exception("Erro ao criar URL. Description: " + e.Message);
            }

            myWebRequest.AllowAutoRedirect = true;
            myWebRequest.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/msword, application/vnd.ms-powerpoint, application/vnd.ms-excel, */*";

			// RawPostVars must not be null here, since its Length is read.
			if (_rawPostVars.Length > 0) {

				myWebRequest.Method = "POST";
				myWebRequest.ContentType = "text/xml; charset=us-ascii";

				// Encoding.ASCII turns characters outside 0–127 into '?', in line with the
				// us-ascii charset declared above.
				byte[] myBytes = System.Text.Encoding.ASCII.GetBytes(_rawPostVars);

				// This is a byte count, not a character count, and it must be set before
				// GetRequestStream opens the body.
				myWebRequest.ContentLength = myBytes.Length;

				Stream stOut = myWebRequest.GetRequestStream();
				stOut.Write(myBytes, 0, myBytes.Length);
				stOut.Close();
			}															 

			CredentialCache myCredentialCache = new CredentialCache();

			// With no user, an empty credential is still registered for Basic on this URL.
			if (_user != null && _user != "")
				myCredentialCache.Add(new Uri(_url), "Basic", new NetworkCredential(_user, _pass));
			else
				myCredentialCache.Add(new Uri(_url), "Basic", new NetworkCredential());

            myWebRequest.Credentials = myCredentialCache;            

			HttpWebResponse webResponse;


			try {
                // HTTP error statuses such as 401 or 404 arrive as a WebException here; only its
                // message survives the rewrap.
                webResponse = (HttpWebResponse)myWebRequest.GetResponse();
			} catch (Exception e) {
				throw new Exception("Erro ao criar HttpWebResponse. Description: " + e.Message);
			}
            
            Stream stream = webResponse.GetResponseStream();
            byte[] chunk = new byte[256];
			
			int amt = 0;
			string response = "";
			// The decoder keeps a multi-byte character split between two chunks whole.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(256)];

			do {

				// A Read of 0 bytes marks the end of the stream and ends the loop.
				amt = stream.Read(chunk, 0, 256);
				response += new string(chars, 0, decoder.GetChars(chunk, 0, amt, chars, 0, amt == 0));

			} while (amt > 0);

			stream.Close();

            return response;
            
		} // RequestHTML
        
    } // HttpInspector
}
