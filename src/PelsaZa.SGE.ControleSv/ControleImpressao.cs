using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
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

		/// <summary>
		/// Prints the document. Reads the layout arquivoXML under the application folder: its
		/// root element holds one element per field, read in document order from the public
		/// string property of the same name (else from the custom fields), after quantidadeColunas
		/// is set to the field's width and codigo to its codigo attribute (or ""). The text is
		/// wrapped to the width and placed on lines LI to LF (LF defaults to LI) from column CI to
		/// CF, 1-based, to the right when alinhamento="direita"; a field without LI prints
		/// nothing. A settable property gets back the lines that did not fit, or "". The page is
		/// written as HTML to Bin/Impressao/ under the application folder with the name
		/// GerarNomeArquivoHTML() gives; returns that name (NomeArquivo) and the HTML (Arquivo).
		/// </summary>
		public Hashtable Gerar()
		{
			string pasta = this.Thread.Session.Application.FullAppPath;
			XmlDocument layout = new XmlDocument();
			layout.Load(Path.Combine(pasta, this.arquivoXML));
			ArrayList linhas = new ArrayList();
			foreach (XmlNode no in layout.DocumentElement.ChildNodes)
			{
				XmlElement campo = no as XmlElement;
				if (campo == null)
				{
					continue;
				}
				int linhaInicial = this.ObterAtributo(campo, "LI", 0);
				int linhaFinal = this.ObterAtributo(campo, "LF", linhaInicial);
				int colunaInicial = this.ObterAtributo(campo, "CI", 1);
				int colunaFinal = this.ObterAtributo(campo, "CF", colunaInicial);
				this.quantidadeColunas = colunaFinal - colunaInicial + 1;
				this.codigo = campo.GetAttribute("codigo");

				string texto = string.Empty;
				PropertyInfo propriedade = this.GetType().GetProperty(campo.Name);
				if (propriedade != null && propriedade.PropertyType != typeof(string))
				{
					propriedade = null;
				}
				if (propriedade != null)
				{
					texto = (string)propriedade.GetValue(this, null);
				}
				else if (this.hashCamposPersonalizados != null && this.hashCamposPersonalizados.ContainsKey(campo.Name))
				{
					texto = Convert.ToString(this.hashCamposPersonalizados[campo.Name]);
				}

				string[] partes = this.ObterQuebraLinhaFormatado(texto, this.quantidadeColunas).Split('\n');
				int quantidadeLinhas = linhaInicial > 0 ? Math.Min(linhaFinal - linhaInicial + 1, partes.Length) : 0;
				for (int i = 0; i < quantidadeLinhas; i++)
				{
					string parte = partes[i];
					if (campo.GetAttribute("alinhamento") == "direita")
					{
						parte = parte.PadLeft(this.quantidadeColunas);
					}
					this.Escrever(linhas, linhaInicial + i, colunaInicial, parte);
				}
				if (propriedade != null && propriedade.CanWrite)
				{
					string resto = string.Join("\n", partes, quantidadeLinhas, partes.Length - quantidadeLinhas);
					propriedade.SetValue(this, resto, null);
				}
			}

			StringBuilder html = new StringBuilder();
			html.Append("<html><head><meta charset=\"utf-8\"><title>").Append(this.ObterNomeElementoRaiz()).Append("</title></head><body><pre>\n");
			foreach (StringBuilder linha in linhas)
			{
				html.Append(linha.ToString().TrimEnd().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")).Append('\n');
			}
			html.Append("</pre></body></html>\n");

			string nomeArquivo = this.GerarNomeArquivoHTML();
			string pastaImpressao = Path.Combine(pasta, "Bin", "Impressao");
			Directory.CreateDirectory(pastaImpressao);
			File.WriteAllText(Path.Combine(pastaImpressao, nomeArquivo), html.ToString(), new UTF8Encoding(false));
			Hashtable retorno = new Hashtable(2);
			retorno.Add("NomeArquivo", nomeArquivo);
			retorno.Add("Arquivo", html.ToString());
			return retorno;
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
			foreach (string paragrafo in (texto == null ? string.Empty : texto).Replace("\r", string.Empty).Split('\n'))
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
		/// The whole number in the attribute, or padrao when the element has no such attribute.
		/// </summary>
		private int ObterAtributo(XmlElement campo, string nome, int padrao)
		{
			if (!campo.HasAttribute(nome))
			{
				return padrao;
			}
			return int.Parse(campo.GetAttribute(nome), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes the text over the page from line linha, column coluna (1-based), padding the
		/// page with blank lines and spaces as needed.
		/// </summary>
		private void Escrever(ArrayList linhas, int linha, int coluna, string texto)
		{
			while (linhas.Count < linha)
			{
				linhas.Add(new StringBuilder());
			}
			StringBuilder destino = (StringBuilder)linhas[linha - 1];
			if (destino.Length < coluna - 1 + texto.Length)
			{
				destino.Append(' ', coluna - 1 + texto.Length - destino.Length);
			}
			for (int i = 0; i < texto.Length; i++)
			{
				destino[coluna - 1 + i] = texto[i];
			}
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
				string[] nomes = Directory.GetFiles(pasta, (prefixo == null ? string.Empty : prefixo) + "*.xml");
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
