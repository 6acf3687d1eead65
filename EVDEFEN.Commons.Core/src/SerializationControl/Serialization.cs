using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace EVDEFEN.Commons.Core.SerializationControl
{
    public class Serialization
    {
        private String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        private Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Rotina para retornar uma string serializada XML de um objeto qualquer.
        /// Utilizado para criar a msg xml de um objeto para gerar o hash.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string SerializarXML(object obj)
		{
			String XmlizedString = null;
			MemoryStream memoryStream = new MemoryStream();
			XmlSerializer xs = new XmlSerializer(obj.GetType());
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));


			xs.Serialize(xmlTextWriter, obj);
			memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
			XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

			return XmlizedString;
		}

		/// <summary>
		/// Deserializa a string xml retornando o objeto.
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public object DeserializarXML(string xml, Type type)
		{
			XmlSerializer ser = new XmlSerializer(type);
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

			return ser.Deserialize(memoryStream);
		}

		/// <summary>
		/// Serializa o objeto grava no HD.
		/// </summary>
		/// <param name="obj">Objeto que deve ser serealizado e gravado em disco</param>
		/// <param name="filePath">Endereço do arquivo</param>
		/// <param name="result">Resultado.</param>
		public void SerializarBinario(Object obj, String filePath, out bool result)
		{
			try
			{
				var serializer = new BinaryFormatter();

				using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					serializer.Serialize(stream, obj);
					stream.Flush();
					stream.Close();
				}

				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
		}

		/// <summary>
		/// Deserializa o arquivo em disco e retorna o objeto.
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public Object DeserializarBinario(String filePath, out bool result)
		{
			try
			{
				var deserilizer = new BinaryFormatter();

				using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// filePath é o endereço do meu arquivo objeto, onde foi salvo minha classe no formato binário.
					var obj = deserilizer.Deserialize(stream);
					stream.Close();
					result = true;
					return obj;
				}
			}
			catch (Exception)
			{
				result = false;
			}

			return new Object();
		}
    }
}
