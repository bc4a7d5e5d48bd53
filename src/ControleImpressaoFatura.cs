/*
 * Supplies the text values for printing an invoice, with an optional receivable document, from an
 * XML print template whose path the constructors set. The uppercase public properties read the
 * invoice, its customer's person and address, the receivable document or the invoice's fiscal
 * notes, and return formatted strings. Several properties share the fiscal notes as one cursor.
 * The note-column properties read the current note and PROXIMANOTA advances it, so the order in
 * which they are read decides which note appears in each column. Output file names and template
 * lookups are tied to the FATURA root element name.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv {
	using System;
	using System.Data;
	using System.IO;
	using PelsaZa.SGE.ControleSv;
	using PelsaZa.SGE.Entidade;
	using PelsaZa.OfficeManager.ControleGn;
	using Telos.Server.Persistence;

	public class ControleImpressaoFatura : ControleImpressao {
		#region Constantes
		private const string ELEMENTO_RAIZ = "FATURA";
		#endregion

		#region Variáveis
		/// <summary>
		/// Null when the object is built with the broker-only constructor. FaturaCorrente then
		/// throws on every read, so every property that uses the invoice needs one of the other
		/// constructors.
		/// </summary>
		private Fatura _faturaCorrente = null;
		/// <summary>
		/// Set only by the three-argument constructor. Without it, DATAVENCIMENTO, NUMERODUPLICATA,
		/// VALORFATURA and VALOREXTENSO throw through DocumentoCorrente.
		/// </summary>
		private DocumentosReceber _documentoCorrente = null;
		private FaturasNotaFiscal _notasfiscais = null;
		#endregion

		#region Constructor
		public ControleImpressaoFatura(TelosPersistenceBroker tpb) : base (tpb) { }

		public ControleImpressaoFatura(TelosPersistenceBroker tpb, Fatura fatura) : base (tpb) {
			this._faturaCorrente	= fatura;
			this.arquivoXML    = Path.Combine(@"Bin/ModelosImpressao/", @"FATURAXML.xml");
		}

		public ControleImpressaoFatura(TelosPersistenceBroker tpb, Fatura fatura, DocumentosReceber duplicata) : base (tpb) {
			this._faturaCorrente	= fatura;
			this._documentoCorrente = duplicata;
			
			this.arquivoXML    = Path.Combine(@"Bin/ModelosImpressao/", @"FATURAXML.xml");
		}
		#endregion

		#region Propriedade
		private Fatura FaturaCorrente {
			get {
				if (this._faturaCorrente == null) {
					throw new System.ArgumentNullException("Fatura.");				
				}
				return this._faturaCorrente;
			}
		}

		private DocumentosReceber DocumentoCorrente {
			get {
				if (this._documentoCorrente == null) {
					throw new System.ArgumentNullException("Documento Receber.");				
				}
				return this._documentoCorrente;
			}
		}

		/// <summary>
		/// Loads the invoice's note collection on the first read and keeps it, so the column
		/// properties and PROXIMANOTA share one cursor position. If the invoice returns null, the
		/// load is tried again on the next read.
		/// </summary>
		private FaturasNotaFiscal NotasFiscaisCorrente {
			get {
				if (_notasfiscais == null) {
					this._notasfiscais = this.FaturaCorrente.NotasFiscaisFatura;
				}
				
				return this._notasfiscais;
			}
		}
		#endregion

		#region Variáveis de Controle	
		public string CIDADESACADO {
			get {
				return this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Cidade.Nome;
			}
		}

		public string SACADOCEP {
			get {
				return this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.CEP;
			}		
		}

		public string SACADOCNPJCPF {
			get {
				string cnp = this.FaturaCorrente.ClienteFatura.PessoaCliente.CNP;
				if (cnp != string.Empty) {
					cnp = ControleFormatos.MascararCPF_CNPJ(cnp);
				}
				
				return cnp;
			}		
		}

		public string CONDICAOPGTO	{
			get {
				return this.FaturaCorrente.CondicaoPagamentoFatura.Descricao;
			}
		}

		public string DATAEMISSAO {
			get {
				return this.FaturaCorrente.DataEmissao.ToString("dd/MM/yyyy");
			}
		}

		/// <summary>
		/// Returns an empty string but moves the shared note cursor one step, unless it is already
		/// past the last note. Reading it between the 1COLUNA and 2COLUNA properties makes the
		/// second column show the next note.
		/// </summary>
		public string PROXIMANOTA {
			get {
				if (this.NotasFiscaisCorrente != null && !this.NotasFiscaisCorrente.IsAfterLast) {
					this.NotasFiscaisCorrente.MoveNext();
				}

				return string.Empty;
			}
		}

		public string DATAVENCIMENTO {
			get {
				return this.DocumentoCorrente.DataVencimentoDocumento.ToString("dd/MM/yyyy");
			}
		}

		/// <summary>
		/// Joins street, number and complement with commas, e.g. "Rua A", 10, "Sala 2" gives "Rua
		/// A, 10, Sala 2". A number of zero or less and an empty complement are left out.
		/// </summary>
		public string SACADOENDERECO {
			get {
				string _logradouro = this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Logradouro;
				
				if (this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Numero > 0) {
					_logradouro = _logradouro + String.Format(", {0}",FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Numero);
				}

				if (this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Complemento != string.Empty)	{
					_logradouro = _logradouro + String.Format(", {0}",FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.Complemento);
				}

				return _logradouro;
			}
		}

		public string SACADOUF {
			get {
				return this.FaturaCorrente.ClienteFatura.PessoaCliente.EnderecoPessoa.EstadoEndereco.Sigla;
			}		
		}

		public string SACADOINSCRICAOESTADUAL {
			get {
				return this.FaturaCorrente.ClienteFatura.PessoaCliente.InscrEstadual;
			}
		}

		public string NUMERODUPLICATA {
			get {
				return this.DocumentoCorrente.NumeroDocumento;
			}
			
		}

		public string NUMEROFATURA {
			get {
				return this.FaturaCorrente.Numero.ToString();
			}
			
		}

		public string SACADONOMERAZAOSOCIAL {
			get {
				string _razaosocial = this.FaturaCorrente.ClienteFatura.PessoaCliente.RazaoSocial;
				
				// Falls back to the person's name when there is no company name.
				if(_razaosocial == string.Empty) 	{
					_razaosocial = this.FaturaCorrente.ClienteFatura.PessoaCliente.Nome;
				}

				return _razaosocial;
			}
		}
		
		public string NUMERONOTA1COLUNA {
			get {
				string _nota = string.Empty;

				if (this.NotasFiscaisCorrente != null && !this.NotasFiscaisCorrente.IsAfterLast) {
					_nota = this.NotasFiscaisCorrente.CurrentObject.NotaFiscal.Numero.ToString();
				}

				return _nota;
			}
		}

		public string NUMERONOTA2COLUNA {
			get {
				string _nota = string.Empty;

				if (this.NotasFiscaisCorrente != null && !this.NotasFiscaisCorrente.IsAfterLast) {
					_nota = this.NotasFiscaisCorrente.CurrentObject.NotaFiscal.Numero.ToString();
				}

				return _nota;
			}
		}

		/// <summary>
		/// Rounds to two places and formats with the current culture's number format, e.g. 1234.567
		/// becomes 1234.57, shown with group separators.
		/// </summary>
		public string VALORFATURA {
			get {
				return Math.Round(DocumentoCorrente.TotalaReceber,2).ToString("N");
			}
		}

		private object _valorextenso = null;
 
		/// <summary>
		/// Computed once and cached. The amount in words is padded with a long run of asterisks and
		/// passed with quantidadeColunas to ObterQuebraLinhaFormatado. The setter replaces the
		/// cached text, and setting null makes the next read compute it again.
		/// </summary>
		public string VALOREXTENSO {
			get {
				if (this._valorextenso == null) {
					this._valorextenso = this.ObterQuebraLinhaFormatado(ControleFormatos.FormatarExtenso(this.DocumentoCorrente.TotalaReceber) + "* * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * ", this.quantidadeColunas);
				}

				return (string) this._valorextenso;
			}
			set {
				this._valorextenso = value;
			}
		}

		public string VALORNOTA1COLUNA {
			get {
				string _valor = string.Empty;

				if (this.NotasFiscaisCorrente != null && !this.NotasFiscaisCorrente.IsAfterLast) {
					_valor = Math.Round(this.NotasFiscaisCorrente.CurrentObject.NotaFiscal.ValorTotalNota, 2).ToString("N");					
				}

				return _valor;
			}
		}

		public string VALORNOTA2COLUNA {
			get {
				string _valor = string.Empty;

				if (this.NotasFiscaisCorrente != null && !this.NotasFiscaisCorrente.IsAfterLast) {
					_valor = Math.Round(this.NotasFiscaisCorrente.CurrentObject.NotaFiscal.ValorTotalNota, 2).ToString("N");					
				}

				return _valor;
			}
		}
		#endregion

		#region Métodos
		/// <summary>
		/// Joins the root name, the session user id and the current tick count, so calls by the
		/// same user at different ticks get different names.
		/// </summary>
		public override string GerarNomeArquivoHTML() {
			return ELEMENTO_RAIZ + this.Thread.Session.UserId + DateTime.Now.Ticks + ".html";
		}

		/// <summary>
		/// Delegates to the base lookup and adds this class's root element name.
		/// </summary>
		public static DataSet ObterArquivosXML(string pathAplicacao, string empresa, string prefixo) {
			return ControleImpressao.ObterArquivosXML(pathAplicacao, empresa, prefixo, ELEMENTO_RAIZ);
		}

		public override string ObterNomeElementoRaiz() {
			return ELEMENTO_RAIZ;
		}
		#endregion
	}
}
