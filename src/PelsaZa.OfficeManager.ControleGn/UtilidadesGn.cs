using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace PelsaZa.OfficeManager.ControleGn
{
	/// <summary>
	/// Helpers shared by the client and the server.
	/// </summary>
	public class UtilidadesGn
	{
		/// <summary>
		/// The table as XML text: one Item element per key, in key order, with the key and the
		/// value as attributes.
		/// </summary>
		public static string Serializar(Hashtable tabela)
		{
			ArrayList chaves = new ArrayList(tabela.Keys);
			chaves.Sort();
			StringWriter texto = new StringWriter(CultureInfo.InvariantCulture);
			XmlWriterSettings formato = new XmlWriterSettings();
			formato.OmitXmlDeclaration = true;
			using (XmlWriter escritor = XmlWriter.Create(texto, formato))
			{
				escritor.WriteStartElement("Hashtable");
				foreach (object chave in chaves)
				{
					escritor.WriteStartElement("Item");
					escritor.WriteAttributeString("Chave", Convert.ToString(chave, CultureInfo.InvariantCulture));
					escritor.WriteAttributeString("Valor", Convert.ToString(tabela[chave], CultureInfo.InvariantCulture));
					escritor.WriteEndElement();
				}
				escritor.WriteEndElement();
			}
			return texto.ToString();
		}

		/// <summary>
		/// A whole number in words, in the masculine ("um", "duzentos") or the feminine ("uma",
		/// "duzentas").
		/// </summary>
		public static string NumeroPorExtenso(int numero, bool masculino)
		{
			string texto = ControleFormatos.NumeroPorExtenso(numero);
			if (!masculino)
			{
				texto = (" " + texto + " ").Replace(" um ", " uma ").Replace(" dois ", " duas ").Replace("entos ", "entas ").Trim();
			}
			return texto;
		}
	}
}
