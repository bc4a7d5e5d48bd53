using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Telos.Server.Control;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.ControleSv
{
	/// <summary>
	/// Prints a document from a layout: each field of the layout is read from the public string
	/// property of the same name.
	/// </summary>
	public abstract class ControleImpressao : TelosControlSv
	{
		/// <summary>
		/// The layout file, under the application folder.
		/// </summary>
		protected string arquivoXML;
		/// <summary>
		/// The width of the field being read, in columns.
		/// </summary>
		protected int quantidadeColunas;
		/// <summary>
		/// The code parameter of the field being read; empty when it has none.
		/// </summary>
		protected string codigo = string.Empty;
		/// <summary>
		/// The observation texts still to print; null until they are computed.
		/// </summary>
		protected string _observacao;
		protected string _observacaoNotasFilhas;
		protected string FormatoData = "dd/MM/yyyy";
		protected Hashtable hashCamposPersonalizados;

		public ControleImpressao(TelosPersistenceBroker tpb) : base(tpb)
		{
		}

		public ControleImpressao(TelosPersistenceBroker tpb, Hashtable hashCamposPersonalizados) : base(tpb)
		{
			this.hashCamposPersonalizados = hashCamposPersonalizados;
		}

		public abstract string GerarNomeArquivoHTML();

		public abstract string ObterNomeElementoRaiz();

		/// <summary>
		/// The text wrapped at spaces into lines of at most colunas characters, joined by new
		/// lines; a word longer than a line is cut.
		/// </summary>
		protected string ObterQuebraLinhaFormatado(string texto, int colunas)
		{
			StringBuilder resultado = new StringBuilder();
			foreach (string paragrafo in (texto ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
			{
				string linha = string.Empty;
				foreach (string palavra in paragrafo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string resto = palavra;
					while (colunas > 0 && resto.Length > 0)
					{
						string candidata = linha.Length == 0 ? resto : linha + " " + resto;
						if (candidata.Length <= colunas)
						{
							linha = candidata;
							resto = string.Empty;
						}
						else if (linha.Length > 0)
						{
							resultado.Append(linha).Append('\n');
							linha = string.Empty;
						}
						else
						{
							resultado.Append(resto.Substring(0, colunas)).Append('\n');
							resto = resto.Substring(colunas);
						}
					}
				}
				resultado.Append(linha).Append('\n');
			}
			return resultado.ToString().TrimEnd('\n');
		}

		/// <summary>
		/// A quantity with up to three decimal places.
		/// </summary>
		protected string ObterQuantidadeFormatado(decimal quantidade)
		{
			return quantidade.ToString("#,##0.###");
		}

		/// <summary>
		/// The layouts of Bin/ModelosImpressao/ under the application folder whose name starts
		/// with prefixo and whose root element is elementoRaiz: table "Arquivos" with the file
		/// name (Arquivo) as the constructors take it.
		/// </summary>
		public static DataSet ObterArquivosXML(string pathAplicacao, string empresa, string prefixo, string elementoRaiz)
		{
			DataTable arquivos = new DataTable("Arquivos");
			arquivos.Columns.Add("Arquivo", typeof(string));
			string pasta = Path.Combine(pathAplicacao, "Bin", "ModelosImpressao");
			if (Directory.Exists(pasta))
			{
				string[] nomes = Directory.GetFiles(pasta, (prefixo ?? string.Empty) + "*.xml");
				Array.Sort(nomes, StringComparer.Ordinal);
				foreach (string nome in nomes)
				{
					XmlReaderSettings leitura = new XmlReaderSettings();
					leitura.IgnoreComments = true;
					using (XmlReader leitor = XmlReader.Create(nome, leitura))
					{
						if (leitor.MoveToContent() == XmlNodeType.Element && leitor.Name == elementoRaiz)
						{
							arquivos.Rows.Add(Path.GetFileName(nome));
						}
					}
				}
			}
			DataSet conjunto = new DataSet();
			conjunto.Tables.Add(arquivos);
			return conjunto;
		}
	}
}
