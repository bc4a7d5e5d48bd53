/*
 * Exposes one outgoing invoice as a long list of read-only string values for a print template,
 * each formatted from the invoice, its items, receivables, taxes, parties and transport data. The
 * constructors resolve the invoice, either by id or as a given object, and build the template path
 * under Bin/ModelosImpressao. Private lazy properties load related collections once and keep them,
 * so their cursors persist between reads. Properties ending in PROXIMO only advance a cursor and
 * return an empty string, so a template must read a row's values before advancing.
 * SERVICOALIQUOTAISS and SERVICOVALORISS only store state that the FORMATADO and TOTAL properties
 * print later, so read order matters.
 */
using System;
using PelsaZa.OfficeManager.ControleGn;
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.SGE.ControleSv;
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	/// <summary>
	/// Summary description for ControleImpressaoNotaFiscalSaida.
	/// </summary>
	public class ControleImpressaoNotaFiscalSaida : ControleImpressao
	{
		#region Atributos

		/// <summary>
		/// Elemento raiz que sinaliza o inicio de outros elementos
		/// </summary>
        private const string ELEMENTO_RAIZ = "NOTAFISCAL";

		#endregion

		#region Construtores
        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="tpb">TelosPersitenceBroker</param>
        /// <param name="arquivoXML">String arquivoXML</param>
        /// <param name="idNotaFiscalSaida">int idNotaFiscalSaida</param>
        public ControleImpressaoNotaFiscalSaida(TelosPersistenceBroker tpb, string arquivoXML, int idNotaFiscalSaida)
            : this(tpb, arquivoXML, idNotaFiscalSaida, null)
        {
			
		}

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="tpb">TelosPersitenceBroker</param>
        /// <param name="arquivoXML">String arquivoXML</param>
        /// <param name="idNotaFiscalSaida">int idNotaFiscalSaida</param>
        public ControleImpressaoNotaFiscalSaida(TelosPersistenceBroker tpb, string arquivoXML, int idNotaFiscalSaida, Hashtable hashCamposPersonalizados)
            : base(tpb, hashCamposPersonalizados)
        {
            //------------------------------------------------------------------
            // Buscar a Nota Fiscal
            //------------------------------------------------------------------
            NotaFiscalSaida nfss = new NotaFiscalSaida(this.telosPb);
            // The id goes into a fresh entity and Exists() checks whether that record is there;
            // when none matches, _notaFiscal stays null, the constructor still succeeds, and the
            // first field read fails in the NotaFiscal getter with ArgumentNullException.
            nfss.AutoId = idNotaFiscalSaida;
            if (nfss.Exists())
            {
                // Only an existing record is kept; the loaded object is the one every field getter
                // reads through the NotaFiscal property.
                this._notaFiscal = nfss;
            }
            //------------------------------------------------------------------

            //Montar o nome do arquivo (xsl ou xml).
            this.arquivoXML = Path.Combine(@"Bin/ModelosImpressao/", arquivoXML);
        }
		/// <summary>
		/// Construtor da classe
		/// </summary>
        /// <param name="tpb">TelosPersitenceBroker</param>
        /// <param name="arquivoXML">String arquivoXML</param>
        /// <param name="notaFiscalSaida">NotaFiscalSaida notaFiscalSaida</param>
		public ControleImpressaoNotaFiscalSaida(TelosPersistenceBroker tpb, string arquivoXML, NotaFiscalSaida notaFiscalSaida): this(tpb, arquivoXML, notaFiscalSaida, null)
		{
		}
		/// <summary>
		/// Construtor da classe
		/// </summary>
        /// <param name="tpb">TelosPersitenceBroker</param>
        /// <param name="arquivoXML">String arquivoXML</param>
        /// <param name="notaFiscalSaida">NotaFiscalSaida notaFiscalSaida</param>
        /// <param name="documentoReceber">DocumentosReceber documentoReceber</param>
		public ControleImpressaoNotaFiscalSaida(TelosPersistenceBroker tpb, string arquivoXML, NotaFiscalSaida notaFiscalSaida, DocumentosReceber documentoReceber): base(tpb)
		{
            // Takes an already built invoice instead of an id, and calls base(tpb) without the
            // custom-fields table that the id-based constructor passes on. A non-null
            // documentoReceber makes the DUPLICATA* fields print that single receivable instead of
            // walking the invoice's own list.
            this._notaFiscal = notaFiscalSaida;
			// Stays null when built through the three-argument constructor, which selects the
			// list-walking branch in DUPLICATANUMERO, DUPLICATADATAVENCIMENTO and DUPLICATAVALOR.
			this._documentoReceber = documentoReceber;
            // Path.Combine joins the template name under a relative folder, so "Modelo.xml"
            // becomes "Bin/ModelosImpressao/Modelo.xml", resolved against the process's current
            // directory; a rooted arquivoXML is returned unchanged by Path.Combine.
            this.arquivoXML = Path.Combine(@"Bin/ModelosImpressao/", arquivoXML);
        }		
		#endregion

		#region Campos interface
		/// <summary>
		/// Maps each distinct product fiscal classification code to its CodigoFiscal; null until
		/// PreencherClassificacaoFical finds at least one product, after which it is never rebuilt.
		/// Positions 1 to 3 used by the CLASSIFICACAOFISCAL* fields follow the Hashtable's
		/// enumeration order, not the item order.
		/// </summary>
		private System.Collections.Hashtable hashClassificacaoFiscal = null;
        /// <summary>
        /// While false, every PRODUTO* value column except the description returns an empty string;
        /// PRODUTOPROXIMO sets it false when a description is still pending and true when it moves
        /// to the next item.
        /// </summary>
        private bool _imprimirProduto = true;
        /// <summary>
        /// Same role as _imprimirProduto for the SERVICO* columns, switched by SERVICOPROXIMO.
        /// </summary>
        private bool _imprimirServico = true;
        /// <summary>
        /// Typed as object so null can mean "not built yet"; the ENDERECOCOBRANCA getter fills it
        /// once and the setter lets the caller replace or reset it.
        /// </summary>
        private Object _enderecoCobranca = null;

        /// <summary>
        /// Holds the description text of the current product row; null means it must be reloaded
        /// from the current item, and a non-null value keeps PRODUTOPROXIMO on the same item.
        /// </summary>
        private Object _produtoDescricao = null;
        /// <summary>
        /// Same pending-description state for services, used by SERVICODESCRICAO and
        /// SERVICOPROXIMO.
        /// </summary>
        private Object _servicoDescricao = null;
        /// <summary>
        /// Cached amount in words; built on first read of VALORTOTALEXTENSO and replaceable through
        /// its setter.
        /// </summary>
        private Object _valorTotalExtenso = null;

        /// <summary>
        /// The single receivable handed to the four-argument constructor; when set it wins over the
        /// invoice's receivable list in every DUPLICATA* field.
        /// </summary>
        private DocumentosReceber _documentoReceber = null;
        /// <summary>
        /// The invoice every field reads through NotaFiscal; null when the id lookup found nothing.
        /// </summary>
        private NotaFiscalSaida _notaFiscal = null;

        /// <summary>
        /// Cached recipient/sender person, chosen once by DestinarioRemetente.
        /// </summary>
        private Pessoa _destinatarioRemetente = null;
        /// <summary>
        /// Cached product item collection; its cursor position is the "current row" for every
        /// PRODUTO* field.
        /// </summary>
        private ItensNFSProduto _produtos = null;
        /// <summary>
        /// Cached service item collection whose cursor drives every SERVICO* field.
        /// </summary>
        private ItensNFSServico _servicos = null;
        /// <summary>
        /// Cached receivable list whose cursor is moved by DUPLICATAPROXIMO.
        /// </summary>
        private DocumentosReceberNFS _documentosReceber = null;
        /// <summary>
        /// Cached withheld-tax rows whose cursor is moved by IMPOSTORETIDOPROXIMO.
        /// </summary>
        private ImpostosNFS _impostos = null;
        /// <summary>
        /// Cached chemical ranges of the first product's material, walked by FAIXAQUIMICAPROXIMO.
        /// </summary>
        private FaixasMaterial _faixasProduto = null;
        /// <summary>
        /// Cached ranges of the first product's variant, walked by FAIXAVARIANTEPROXIMO.
        /// </summary>
        private FaixasVariante _faixasVarianteProduto = null;

        /// <summary>
        /// Last ISS rate captured by SERVICOALIQUOTAISS, already multiplied by 100; stays 0 until
        /// that field is read on a printable row.
        /// </summary>
        private decimal _servicoAliquotaISS = 0;
        /// <summary>
        /// Running ISS sum increased by each read of SERVICOVALORISS; nothing in this class resets
        /// it, so it covers every service row read so far.
        /// </summary>
        private decimal _servicoValorISSTotal = 0; 
		#endregion

		#region Membros Privados
        /// <summary>
        /// Returns only the receivable given to the constructor, with no fallback; callers test it
        /// for null to choose between it and the invoice's list.
        /// </summary>
        private DocumentosReceber Duplicata
        {
            get
            {
                return this._documentoReceber;
            }
        }
        /// <summary>
        /// Every field that touches the invoice goes through this getter, so a missing invoice
        /// shows up on the first such read rather than at construction.
        /// </summary>
        private NotaFiscalSaida NotaFiscal
        {
            get
            {
                // The message text is passed as ArgumentNullException's parameter name.
                if (this._notaFiscal == null) { throw new ArgumentNullException("Nota Fiscal de Saída."); }
                return this._notaFiscal;
            }
        }
        /// <summary>
        /// Picks the person shown as recipient/sender and caches it, so the choice is made at most
        /// once per instance.
        /// </summary>
        private Pessoa DestinarioRemetente
        {
            get
            {
                // Order of preference: the client's person, then the supplier's, then the NFE
                // supplier's, and only then the destination company's person; the first non-null
                // link wins.
                if (this._destinatarioRemetente == null)
                {
                    if (this.NotaFiscal.ClienteNota != null)
                    {
                        this._destinatarioRemetente = this.NotaFiscal.ClienteNota.PessoaCliente;
                    }
                    else if (this.NotaFiscal.Fornecedor != null)
                    {
                        this._destinatarioRemetente = this.NotaFiscal.Fornecedor.PessoaCredor;
                    }
                    else if (this.NotaFiscal.FornecedorNFE != null)
                    {
                        this._destinatarioRemetente = this.NotaFiscal.FornecedorNFE.PessoaCredor;
                    }
                    else
                    {
                        // Last fallback, taken when the invoice has no client, supplier or NFE
                        // supplier.
                        this._destinatarioRemetente = this.NotaFiscal.EmpresaDestino.Pessoa;
                    }
                }
                return this._destinatarioRemetente;
            }
        }
        /// <summary>
        /// Loaded from the invoice on first use and reused, so MoveNext calls made by
        /// PRODUTOPROXIMO are seen by every later PRODUTO* read.
        /// </summary>
        private ItensNFSProduto Produtos
        {
            get
            {
                if (this._produtos == null)
                {
                    // If the invoice returns null here, the cache stays null and the lookup
                    // repeats on the next read.
                    this._produtos = this.NotaFiscal.NotaFiscalDoItem;
                }
                return this._produtos;
            }
        }
        /// <summary>
        /// Same lazy cache as Produtos, for service items; SERVICOPROXIMO moves this shared cursor.
        /// </summary>
        private ItensNFSServico Servicos
        {
            get
            {
                if (this._servicos == null)
                {
                    this._servicos = this.NotaFiscal.NotaFiscalDoItemServico;
                }
                return this._servicos;
            }
        }
        /// <summary>
        /// The invoice's receivable links, cached so DUPLICATAPROXIMO and the DUPLICATA* fields
        /// share one cursor position.
        /// </summary>
        private DocumentosReceberNFS DocumentosReceber
        {
            get
            {
                if (this._documentosReceber == null)
                {
                    this._documentosReceber = this.NotaFiscal.NotaFiscalDona;
                }
                return this._documentosReceber;
            }
        }
        /// <summary>
        /// Runs one query for the tax rows whose origin is this invoice and keeps the loaded set;
        /// the IMPOSTORETIDO* fields read its current row.
        /// </summary>
        private ImpostosNFS Impostos
        {
            get
            {
                if (this._impostos == null)
                {
                    ImpostosNFS ins = new ImpostosNFS(this.telosPb);
                    // Restricts the set to rows linked to this invoice; without it LoadSet would
                    // load tax rows of other invoices too.
                    ins.FilterByNFSOrigem(this.NotaFiscal);
                    ins.LoadSet();
                    this._impostos = ins;
                }
                return this._impostos;
            }
        }
        /// <summary>
        /// Loads the composition ranges for the material of the first product item only; later
        /// items do not change which ranges print.
        /// </summary>
        private FaixasMaterial FaixasProduto
        {
            get
            {
                // Guards against an empty product list, in which case the getter returns null and
                // every FAIXAQUIMICA* field prints empty.
                if (this._faixasProduto == null && this.Produtos != null && this.Produtos.HasObjects)
                {
                    // Side effect: rewinds the shared product cursor to the first item. Each read
                    // while the cache is still empty does this, and if the first item has no
                    // material the cache never fills, so every FAIXAQUIMICA* read rewinds
                    // Produtos.
                    this.Produtos.MoveFirst();
                    if (this.Produtos.CurrentObject.MaterialItem != null)
                    {
                        // A query that only selects the element code and sorts by it, handed below
                        // as the element filter so the ranges are restricted to these element
                        // records.
                        ElementosQuimicos eq = new ElementosQuimicos(this.telosPb);
                        eq.SelectCodigo();
                        eq.SortByCodigo();

                        // Selects only the element, minimum and maximum columns that the
                        // FAIXAQUIMICA* fields print.
                        FaixasMaterial fm = new FaixasMaterial(this.telosPb);
                        fm.SelectElementoFaixaLote();
                        fm.SelectMinimo();
                        fm.SelectMaximo();
                        fm.FilterByMaterialFaixaLote(this.Produtos.CurrentObject.MaterialItem);
                        fm.FilterByElementoFaixaLote(eq);
                        // The set is loaded once here and its cursor then starts on its first row
                        // for FAIXAQUIMICACODIGO and FAIXAQUIMICAFAIXA.
                        fm.LoadSet();
                        this._faixasProduto = fm;
                    }
                }
                return this._faixasProduto;
            }
        }
        /// <summary>
        /// Same pattern as FaixasProduto, but takes the range collection already attached to the
        /// first product's variant instead of running a query.
        /// </summary>
        private FaixasVariante FaixasVarianteProduto
        {
            get
            {
                if (this._faixasVarianteProduto == null && this.Produtos != null && this.Produtos.HasObjects)
                {
                    // Also rewinds the shared product cursor while the cache is empty, so read
                    // variant ranges before walking products or expect the cursor to return to the
                    // first item.
                    this.Produtos.MoveFirst();
                    if (this.Produtos.CurrentObject.VarianteItem != null)
                    {
                        this._faixasVarianteProduto = this.Produtos.CurrentObject.VarianteItem.FaixasVariante;
                    }
                }
                return this._faixasVarianteProduto;
            }
        } 
		#endregion

		#region Propriedades que irão alimentar os campos do arquivo XML

        /// <summary>
        /// Formato XSL
        /// Método que retorna a descrição do agente comercial.
        /// </summary>
        /// <returns>Descrição do agente comercial. Se nenhum o agente comercial for vinculado a nota retorna string.Empty.</returns>
        public string AGENTECOMERCIAL
        {
            // Returns an empty string when no commercial agent is linked to the invoice.
            get
            {
                string agente = string.Empty;
                if (this.NotaFiscal.AgenteComercialNota != null)
                {
                    agente = this.NotaFiscal.AgenteComercialNota.Descricao;
                }
                return agente;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Base do cálculo do ICMS
        /// </summary>
        public string BASECALCULOICMS
        {
            get
            {
                // Sums the ICMS base of every product item read straight from the invoice, not
                // from the current row of the Produtos cursor.
                decimal bicms = 0;
                foreach (ItemNFSProduto iten in this.NotaFiscal.NotaFiscalDoItem)
                {
                    bicms += iten.BaseCalculoICMS;
                }

                // Freight joins the base only when the responsible code is "D" and some item has a
                // positive base: items 100.00 + 50.00 with freight 20.00 give 170.00, while a zero
                // item base stays 0 even with freight.
                if (this.NotaFiscal.ResponsavelFrete == "D" && bicms > 0)
                {
                    bicms += this.NotaFiscal.ValorFrete;
                }

                // Rounded to two places, then "N" formats with the current culture's group and
                // decimal separators.
                return Math.Round(bicms, 2).ToString("N");
            }
        }

        /// <summary>
        /// Formato XSL
        /// Base de cálculo do ICMS Substituição Tributária
        /// </summary>
        public string BASECALCULOICMSSUBSTITUICAO
        {
            get
            {
                // Taken from the invoice's stored total, not summed from the items like
                // BASECALCULOICMS.
                return Math.Round(this.NotaFiscal.BaseCalculoSubstituicao, 2).ToString("N");
            }
        }

        /// <summary>
        /// Builds a new configuration controller on every read and returns the extra-text setting
        /// of the current company; nothing is cached here.
        /// </summary>
        public string CAMPOEXTRA
        {
            get
            {
                ControleConfiguracaoNotasFiscais ccnf = new ControleConfiguracaoNotasFiscais(this.telosPb);
                return ccnf.ConfiguracaoNotasFiscaisEmpresaCorrente.CampoExtraNotasFiscais;
            }
        }
        /// <summary>
        /// Formato XSL
        /// Código OG
        /// </summary>
        public string CFOP
        {
            get
            {
                // Returns the code of the invoice's CFOP; NATUREZAOPERACAO returns its description
                // and NATUREZAPRESTACAO returns this same code.
                return this.NotaFiscal.CfopNota.Codigo;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Classificação fiscal a.
        /// </summary>
        public string CLASSIFICACAOFISCALA
        {
            get
            {
                // The table is built only on the first call with products present, so the three
                // CLASSIFICACAOFISCAL* fields share one snapshot and position 1 is its first
                // enumerated entry.
                this.PreencherClassificacaoFical();
                return this.ObterClassificacaoFiscal(1);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Classificação fiscal b.
        /// </summary>
        public string CLASSIFICACAOFISCALB
        {
            get
            {
                this.PreencherClassificacaoFical();
                // Position 2 of the table; empty when fewer than two distinct codes exist.
                return this.ObterClassificacaoFiscal(2);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Classificação fiscal c.
        /// </summary>
        public string CLASSIFICACAOFISCALC
        {
            get
            {
                this.PreencherClassificacaoFical();
                // Position 3 of the table; empty when fewer than three distinct codes exist.
                return this.ObterClassificacaoFiscal(3);
            }
        }

        /// <summary>
        /// Formato XSL
        /// Código do cliente
        /// </summary>
        public string CLIENTECODIGO
        {
            get
            {
                string codigo = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // Returns the client's numeric code as text, and an empty string for an
                    // invoice with no client.
                    codigo = this.NotaFiscal.ClienteNota.CodigoCliente.ToString();
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Condição de Pagamento
        /// </summary>
        public string CONDICAOPAGAMENTO
        {
            get
            {
                // Returns the payment terms description linked to the invoice.
                return this.NotaFiscal.CondicaoPagamentoNota.Descricao;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Data de Emissão
        /// </summary>
        public string DATAEMISSAO
        {
            get
            {
                // Formats with the FormatoData pattern used by every date field in this class.
                return this.NotaFiscal.DataEmissao.ToString(this.FormatoData);
            }
        }

        /// <summary>
        /// Formato XSL
        /// Data da Entrada/Saída
        /// </summary>
        public string DATASAIDAENTRADA
        {
            get
            {
                string dse = string.Empty;
                // DateTime.MinValue is treated as "no exit date", so an unset date prints as an
                // empty string instead of the minimum date.
                if (this.NotaFiscal.DataSaida != DateTime.MinValue)
                {
                    dse = this.NotaFiscal.DataSaida.ToString(this.FormatoData);
                }
                return dse;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Campo Desconto
        /// </summary>
        public string DESCONTO
        {
            get
            {
                // Discount rounded to two places and printed with the current culture's number
                // format.
                return Math.Round(this.NotaFiscal.Desconto, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Bairro/Distrito
        /// </summary>
        public string DESTINATARIOREMETENTEBAIRRODISTRITO
        {
            get
            {
                // This and the other DESTINATARIOREMETENTE* fields all read the person picked by
                // DestinarioRemetente, so they always describe the same party.
                return this.DestinarioRemetente.EnderecoPessoa.Bairro;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// CEP
        /// </summary>
        public string DESTINATARIOREMETENTECEP
        {
            get
            {
                // The raw CEP is passed through ControleFormatos.MascararCEP before printing.
                return ControleFormatos.MascararCEP(this.DestinarioRemetente.EnderecoPessoa.CEP);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// CNPJ/CPF
        /// </summary>
        public string DESTINATARIOREMETENTECNPJCPF
        {
            get
            {
                // The mask runs only on a non-empty number, so a person without CPF/CNPJ prints an
                // empty string.
                string cpj = this.DestinarioRemetente.CNP;
                if (cpj != string.Empty)
                {
                    cpj = ControleFormatos.MascararCPF_CNPJ(cpj);
                }
                return cpj;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Endereco
        /// </summary>
        public string DESTINATARIOREMETENTEENDERECO
        {
            get
            {
                // Builds "street, number, complement": "Rua A", 120 and "Sala 3" give "Rua A, 120,
                // Sala 3"; a number of 0 or less and an empty complement are left out with their
                // commas.
                string endereco = this.DestinarioRemetente.EnderecoPessoa.Logradouro;
                if (this.DestinarioRemetente.EnderecoPessoa.Numero > 0)
                {
                    endereco += string.Format(", {0}", this.DestinarioRemetente.EnderecoPessoa.Numero);
                }
                if (this.DestinarioRemetente.EnderecoPessoa.Complemento != string.Empty)
                {
                    endereco += string.Format(", {0}", this.DestinarioRemetente.EnderecoPessoa.Complemento);
                }
                return endereco;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Inscrição Estadual
        /// </summary>
        public string DESTINATARIOREMETENTEINSCRICAOESTADUAL
        {
            get
            {
                // Returns the state registration exactly as stored.
                return this.DestinarioRemetente.InscrEstadual;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Município
        /// </summary>
        public string DESTINATARIOREMETENTEMUNICIPIO
        {
            get
            {
                // Returns the name of the city in the person's address.
                return this.DestinarioRemetente.EnderecoPessoa.Cidade.Nome;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Nome/Razão Social
        /// </summary>
        public string DESTINATARIOREMETENTENOMERAZAOSOCIAL
        {
            get
            {
                // Falls back to the plain name when the corporate name is an empty string, which
                // covers people registered without a company name.
                string razaoSocial = this.DestinarioRemetente.RazaoSocial;
                if (razaoSocial == string.Empty)
                {
                    razaoSocial = this.DestinarioRemetente.Nome;
                }
                return razaoSocial;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Telefone/Fax
        /// </summary>
        public string DESTINATARIOREMETENTETELEFONEFAX
        {
            get
            {
                string telefone = string.Empty;
                // Uses whichever phone the collection's cursor is on and prints it as "(DDD)
                // number"; with no phones the field is empty.
                if (this.DestinarioRemetente.TelefonesPessoa.HasObjects)
                {
                    telefone = string.Format("({0}) {1}", this.DestinarioRemetente.TelefonesPessoa.CurrentObject.DDD, this.DestinarioRemetente.TelefonesPessoa.CurrentObject.Numero);
                }
                return telefone;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// UF
        /// </summary>
        public string DESTINATARIOREMETENTEUF
        {
            get
            {
                // Returns the state abbreviation of the person's address.
                return this.DestinarioRemetente.EnderecoPessoa.EstadoEndereco.Sigla;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Número da Duplicata
        /// </summary>
        public string DUPLICATANUMERO
        {
            get
            {
                // With a constructor-supplied receivable that one is printed; otherwise the
                // current entry of the invoice's receivable list, and an empty string once the
                // list is exhausted.
                string dup = string.Empty;
                if (this.Duplicata == null)
                {
                    if (this.DocumentosReceber != null && !this.DocumentosReceber.IsAfterLast)
                    {
                        dup = this.DocumentosReceber.CurrentObject.DocReceber.NumeroDocumento;
                    }
                }
                else
                {
                    dup = this.Duplicata.NumeroDocumento;
                }
                return dup;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Vencimento da Duplicata
        /// </summary>
        public string DUPLICATADATAVENCIMENTO
        {
            // Same source selection as DUPLICATANUMERO, formatted with FormatoData.
            get
            {
                string vencimento = string.Empty;
                if (this.Duplicata == null)
                {
                    if (this.DocumentosReceber != null && !this.DocumentosReceber.IsAfterLast)
                    {
                        vencimento = this.DocumentosReceber.CurrentObject.DocReceber.DataVencimentoDocumento.ToString(this.FormatoData);
                    }
                }
                else
                {
                    vencimento = this.Duplicata.DataVencimentoDocumento.ToString(this.FormatoData);
                }
                return vencimento;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Avança a Duplicata
        /// </summary>
        public string DUPLICATAPROXIMO
        {
            get
            {
                // Moves the receivable list one entry on and prints nothing, so a template repeats
                // number, due date and value, then this field, for each installment. It has no
                // visible effect when a single receivable was given to the constructor.
                if (this.DocumentosReceber != null && !this.DocumentosReceber.IsAfterLast)
                {
                    this.DocumentosReceber.MoveNext();
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor da Duplicata
        /// </summary>
        public string DUPLICATAVALOR
        {
            // Same source selection as DUPLICATANUMERO, rounded to two places and printed with
            // "N".
            get
            {
                string valor = string.Empty;
                if (this.Duplicata == null)
                {
                    if (this.DocumentosReceber != null && !this.DocumentosReceber.IsAfterLast)
                    {
                        valor = Math.Round(this.DocumentosReceber.CurrentObject.DocReceber.ValorDocumentoReceber, 2).ToString("N");
                    }
                }
                else
                {
                    valor = Math.Round(this.Duplicata.ValorDocumentoReceber, 2).ToString("N");
                }
                return valor;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Endeceo
        /// </summary>
        public string ENDERECOCOBRANCA
        {
            get
            {
                // Built once and cached; an invoice with no client caches an empty string.
                if (this._enderecoCobranca == null)
                {
                    string endereco = string.Empty;
                    if (NotaFiscal.ClienteNota != null)
                    {
                        string cidade = string.Empty; 
                        string estado = string.Empty;
                        if (NotaFiscal.ClienteNota.CidadeCobranca != null)
                        {
                            cidade = NotaFiscal.ClienteNota.CidadeCobranca.Nome;
                        }
                        if (NotaFiscal.ClienteNota.EstadoCobranca != null)
                        {
                            estado = NotaFiscal.ClienteNota.EstadoCobranca.Sigla;
                        }
                        // Joins street, number, complement, district, city, masked CEP and state
                        // with single spaces; missing city or state become empty parts that leave
                        // extra spaces.
                        endereco = string.Format(@"{0} {1} {2} {3} {4} {5} {6}", 
                            NotaFiscal.ClienteNota.LogradouroCobranca,
                            NotaFiscal.ClienteNota.NumeroCobranca,
                            NotaFiscal.ClienteNota.ComplementoCobranca,
                            NotaFiscal.ClienteNota.BairroCobranca,
                            cidade,
                            ControleFormatos.MascararCEP(NotaFiscal.ClienteNota.CEPCobranca),
                            estado);
                        // Trims the ends, then the loop replaces double spaces until none remain:
                        // a run of four spaces becomes two after one pass and one after the next,
                        // so empty parts leave no gaps.
                        endereco = endereco.Trim();
                        do
                        {
                            endereco = endereco.Replace("  ", " ");
                        }
                        while (endereco.IndexOf("  ") != -1);
                    }
                    this._enderecoCobranca = endereco;
                }
                return (string)this._enderecoCobranca;
            }

            set
            {
                // A value set here is returned as is; setting null makes the next read rebuild the
                // address.
                this._enderecoCobranca = value;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Faixa Química Código
        /// </summary>
        public string FAIXAQUIMICACODIGO
        {
            get
            {
                string codigo = string.Empty;
                // Reads the element code of the current range row; empty when there are no ranges
                // or the cursor is past the last one.
                if (this.FaixasProduto != null && !this.FaixasProduto.IsAfterLast)
                {
                    codigo = this.FaixasProduto.CurrentObject.ElementoFaixaLote.Codigo;
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Faixa Química
        /// </summary>
        public string FAIXAQUIMICAFAIXA
        {
            get
            {
                string faixa = string.Empty;
                if (this.FaixasProduto != null && !this.FaixasProduto.IsAfterLast)
                {
                    // Minimum and maximum are rounded to two places and printed with the current
                    // culture's decimal separator.
                    decimal minimo = this.FaixasProduto.CurrentObject.Minimo;
                    decimal maximo = this.FaixasProduto.CurrentObject.Maximo;
                    // A minimum that rounds to zero is treated as "no minimum": 0.104 and 0.35
                    // print as a span "0.10 - 0.35%", while 0.004 and 0.35 print "0.35% max".
                    if (Math.Round(minimo, 2) != 0)
                    {
                        faixa = string.Format("{0} - {1}%", Math.Round(minimo, 2), Math.Round(maximo, 2));
                    }
                    else
                    {
                        faixa = string.Format("{0}% max", Math.Round(maximo, 2));
                    }
                }
                return faixa;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Avança a Faixa Química
        /// </summary>
        public string FAIXAQUIMICAPROXIMO
        {
            get
            {
                // Advances to the next chemical range and prints nothing; once past the last range
                // the code and range fields print empty.
                if (this.FaixasProduto != null && !this.FaixasProduto.IsAfterLast)
                {
                    this.FaixasProduto.MoveNext();
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Faixa Química Código
        /// </summary>
        public string FAIXAVARIANTECODIGO
        {
            get
            {
                string codigo = string.Empty;
                if (this.FaixasVarianteProduto != null && !this.FaixasVarianteProduto.IsAfterLast)
                {
                    // Same as FAIXAQUIMICACODIGO but over the first product's variant ranges.
                    codigo = this.FaixasVarianteProduto.CurrentObject.ElementoFaixaVariante.Codigo;
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Faixa Química
        /// </summary>
        public string FAIXAVARIANTEFAIXA
        {
            get
            {
                string faixa = string.Empty;
                if (this.FaixasVarianteProduto != null && !this.FaixasVarianteProduto.IsAfterLast)
                {
                    decimal minimo = this.FaixasVarianteProduto.CurrentObject.Minimo;
                    decimal maximo = this.FaixasVarianteProduto.CurrentObject.Maximo;
                    // Same span versus "max" rule as FAIXAQUIMICAFAIXA, applied to variant ranges.
                    if (Math.Round(minimo, 2) != 0)
                    {
                        faixa = string.Format("{0} - {1}%", Math.Round(minimo, 2), Math.Round(maximo, 2));
                    }
                    else
                    {
                        faixa = string.Format("{0}% max", Math.Round(maximo, 2));
                    }
                }
                return faixa;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Avança a Faixa Química
        /// </summary>
        public string FAIXAVARIANTEPROXIMO
        {
            get
            {
                // Advances the variant range cursor; it stops moving once past the last row.
                if (this.FaixasVarianteProduto != null && !this.FaixasVarianteProduto.IsAfterLast)
                {
                    this.FaixasVarianteProduto.MoveNext();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Campo Hora Saída
        /// </summary>
        public string HORASAIDA
        {
            get
            {
                // Reads the clock when the field is rendered, so it shows the print time in the
                // current culture's short time format, not a time stored on the invoice.
                return DateTime.Now.ToShortTimeString();
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Campo Inscrição Estadual do Substituto Tributário
        /// </summary>
        public string INSCRICAOESTADUALSUBSTITUTOTRIBUTARIO
        {
            get
            {
                // Returns an empty string on every read.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Percentual
        /// </summary>
        public string IMPOSTOPERCENTUAL
        {
            get
            {
                // Runs a query on every read for the tax whose code is in the codigo field; see
                // ObterPercentualImposto.
                return this.ObterPercentualImposto();
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Valor
        /// </summary>
        public string IMPOSTOVALOR
        {
            get
            {
                // Runs a query on every read for the tax whose code is in the codigo field; see
                // ObterValorImposto.
                return this.ObterValorImposto();
            }
        }

        /// <summary>
        /// Formato XSL
        /// Imposto Retido Código
        /// </summary>
        public string IMPOSTORETIDOCODIGO
        {
            get
            {
                string codigo = string.Empty;
                // Reads the code of the tax linked to the current withheld-tax row; empty once the
                // Impostos cursor is past the last row.
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    codigo = this.Impostos.CurrentObject.ImpostoNota.Codigo;
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Retido Descrição
        /// </summary>
        public string IMPOSTORETIDODESCRICAO
        {
            get
            {
                string descricao = string.Empty;
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    // Description of the same current tax row as IMPOSTORETIDOCODIGO.
                    descricao = this.Impostos.CurrentObject.ImpostoNota.Descricao;
                }
                return descricao;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Retido Lei
        /// </summary>
        public string IMPOSTORETIDOLEI
        {
            get
            {
                string lei = string.Empty;
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    // Legal reference text of the current tax row.
                    lei = this.Impostos.CurrentObject.ImpostoNota.LeiImposto;
                }
                return lei;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Retido Percentual
        /// </summary>
        public string IMPOSTORETIDOPERCENTUAL
        {
            get
            {
                string percentual = string.Empty;
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    // The percentage is stored as a fraction and shown times 100: 0.015 becomes
                    // 1.50%, printed with the current culture's decimal separator.
                    percentual = string.Format("{0}%", Math.Round(this.Impostos.CurrentObject.Percentual * 100, 2));
                }
                return percentual;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Avança impostos retidos
        /// </summary>
        public string IMPOSTORETIDOPROXIMO
        {
            get
            {
                // Moves to the next withheld tax and prints nothing; every IMPOSTORETIDO* field of
                // a row must be read before this one.
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    this.Impostos.MoveNext();
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Imposto Retido Valor
        /// </summary>
        public string IMPOSTORETIDOVALOR
        {
            get
            {
                string valor = string.Empty;
                if (this.Impostos != null && !this.Impostos.IsAfterLast)
                {
                    // The amount is rounded to two places, formatted with "N", then wrapped in
                    // parentheses, so 12.5 prints as "(12.50)".
                    valor = Math.Round(this.Impostos.CurrentObject.Valor, 2).ToString("N");
                    valor = string.Format("({0})", valor);
                }
                return valor;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Natureza da Locação
        /// </summary>
        public string NATUREZAOPERACAO
        {
            get
            {
                // Prints the CFOP description as the nature of the operation.
                return this.NotaFiscal.CfopNota.Descricao;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Número da Nota Fiscal
        /// </summary>
        public string NUMERO
        {
            get
            {
                // Zero-pads to six digits: 123 prints "000123"; numbers with more digits print in
                // full.
                return this.NotaFiscal.Numero.ToString("000000");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Dados Adicionais
        /// </summary>
        public string OBSERVACAO
        {
            get
            {
                // Wraps the invoice notes to quantidadeColunas once and caches the result; the
                // setter lets the caller replace it or, with null, force the text to be wrapped
                // again.
                if (this._observacao == null)
                {
                    this._observacao = this.ObterQuebraLinhaFormatado(NotaFiscal.Observacoes, this.quantidadeColunas);
                }
                return this._observacao;
            }

            set
            {
                this._observacao = value;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Dados Adicionais
        /// </summary>
        public string OBSERVACAONOTASFILHAS
        {
            get
            {
                // Same cache-and-wrap handling as OBSERVACAO, applied to the notes of the child
                // invoices.
                if (this._observacaoNotasFilhas == null)
                {
                    this._observacaoNotasFilhas = this.ObterQuebraLinhaFormatado(NotaFiscal.ObservacaoNotasFilhas, this.quantidadeColunas);
                }
                return this._observacaoNotasFilhas;
            }

            set
            {
                this._observacaoNotasFilhas = value;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Ooutras Despesas Acessórias
        /// </summary>
        public string OUTRASDESPESASACESSORIAS
        {
            get
            {
                // Other ancillary expenses, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.Despesas, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Pedido Número
        /// </summary>
        public string PEDIDONUMERO
        {
            get
            {
                string pedidoNumero = string.Empty;
                // Reads the order at the current position of the invoice's order links; with no
                // linked order the field is empty. The other PEDIDO* fields read that same link.
                if (this.NotaFiscal.PedidoDaNFS.HasObjects)
                {
                    pedidoNumero = this.NotaFiscal.PedidoDaNFS.CurrentObject.PedidoFaturado.Numero.ToString();
                }
                return pedidoNumero;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Pedido Número do Pedido Agente Comercial
        /// </summary>
        public string PEDIDONUMEROPEDIDOAGENTECOMERCIAL
        {
            get
            {
                string numeroPedido = string.Empty;
                if (this.NotaFiscal.PedidoDaNFS.HasObjects)
                {
                    // Commercial agent's order number on the same linked order.
                    numeroPedido = this.NotaFiscal.PedidoDaNFS.CurrentObject.PedidoFaturado.PedidoAgenteComercial;
                }
                return numeroPedido;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Pedido Ordem de Compra
        /// </summary>
        public string PEDIDOORDEMCOMPRA
        {
            get
            {
                string numeroOrdemCompra = string.Empty;
                if (this.NotaFiscal.PedidoDaNFS.HasObjects)
                {
                    // Customer purchase order number on the same linked order.
                    numeroOrdemCompra = this.NotaFiscal.PedidoDaNFS.CurrentObject.PedidoFaturado.OrdemCompra;
                }
                return numeroOrdemCompra;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Pedido Redespacho
        /// </summary>
        public string PEDIDOREDESPACHO
        {
            get
            {
                string redespacho = string.Empty;
                if (this.NotaFiscal.PedidoDaNFS.HasObjects)
                {
                    // Redispatch text on the same linked order.
                    redespacho = this.NotaFiscal.PedidoDaNFS.CurrentObject.PedidoFaturado.Redespacho;
                }
                return redespacho;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Alíquota do ICMS
        /// </summary>
        public string PRODUTOALIQUOTAICMS
        {
            get
            {
                string aliquota = string.Empty;
                // All PRODUTO* value fields share this guard: they print empty while the
                // description of the current item is still pending, and also once the product
                // cursor is past the last item.
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // The rate is stored as a fraction and shown as a whole percent: 0.18
                        // prints 18. Math.Round rounds half to even by default, so 0.125 gives
                        // 12.5 and prints 12.
                        aliquota = Math.Round(this.Produtos.CurrentObject.AliquotaICMS * 100, 0).ToString();
                    }
                }
                return aliquota;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Alíquota do IPI
        /// </summary>
        public string PRODUTOALIQUOTAIPI
        {
            get
            {
                string aliquota = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Same whole-percent rule as the ICMS rate, applied to the item's IPI
                        // rate.
                        aliquota = Math.Round(this.Produtos.CurrentObject.AliquotaIPI * 100, 0).ToString();
                    }
                }
                return aliquota;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Classificação Fiscal
        /// </summary>
        public string PRODUTOCLASSIFICACAOFISCAL
        {
            get
            {
                string codigo = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Prints the classification code; PRODUTOCLASSIFICACAOFISCALESTRUTURA
                        // prints the CodigoFiscal of the same classification.
                        codigo = this.Produtos.CurrentObject.ClassificacaoFiscalItem.Codigo;
                    }
                }
                return codigo;
            }
        }

        /// <summary>
        /// Same guard as the other product columns, but returns the classification's CodigoFiscal
        /// instead of its code.
        /// </summary>
        public string PRODUTOCLASSIFICACAOFISCALESTRUTURA
        {
            get
            {
                string codigo = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        codigo = this.Produtos.CurrentObject.ClassificacaoFiscalItem.CodigoFiscal;
                    }
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Código Produto
        /// </summary>
        public string PRODUTOCODIGO
        {
            get
            {
                string codigo = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Prints the material's internal id; items without a material leave the
                        // column empty.
                        if (this.Produtos.CurrentObject.MaterialItem != null)
                        {
                            codigo = this.Produtos.CurrentObject.MaterialItem.AutoId.ToString();
                        }
                    }
                }
                return codigo;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Código da Situação Tributária
        /// </summary>
        public string PRODUTOCODIGOSITUACAOTRIBUTARIA
        {
            get
            {
                string codigo = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Joins the two situation codes with no separator, so "0" and "00" print
                        // as "000".
                        codigo = this.Produtos.CurrentObject.SituacaoTributariaItemA.Codigo + this.Produtos.CurrentObject.SituacaoTributariaItemB.Codigo;
                    }
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Descrição do Produto
        /// </summary>
        public string PRODUTODESCRICAO
        {
            get
            {
                // The description is read from the current item only when nothing is pending, and
                // is then held in _produtoDescricao; an empty string is also held, so it is not
                // treated as "nothing pending".
                if (this._produtoDescricao == null)
                {
                    this._produtoDescricao = string.Empty;
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        this._produtoDescricao = this.Produtos.CurrentObject.DescricaoMaterial;
                    }
                }
                return this._produtoDescricao.ToString();
            }

            set
            {
                // Assigning an empty string clears the pending description (stored as null), which
                // lets the next PRODUTOPROXIMO move to another item; any other value stays pending
                // and keeps the cursor where it is.
                if (value != string.Empty)
                {
                    this._produtoDescricao = value;
                }
                else
                {
                    this._produtoDescricao = null;
                }
            }
        }

        /// <summary>
        /// Formato XSL
        /// Ajusta ponteiro
        /// </summary>
        public string PRODUTOPROXIMO
        {
            get
            {
                // While description text is still held, the cursor stays on this item and its
                // value columns are blanked, so the remaining text prints on extra rows without
                // repeating quantities or amounts.
                if (_produtoDescricao != null)
                {
                    _imprimirProduto = false;
                }
                else
                {
                    // In this branch nothing is pending, so the product cursor moves to the next
                    // item, and value columns are enabled again for it.
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        if (!_imprimirProduto || _produtoDescricao == null)
                        {
                            this.Produtos.MoveNext();
                        }
                    }
                    // After a move the value columns print again; the caller must clear the
                    // description through the setter with an empty string for this branch to run.
                    _imprimirProduto = true;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Quantidade
        /// </summary>
        public string PRODUTOQUANTIDADE
        {
            get
            {
                string quantidade = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Quantity goes through ObterQuantidadeFormatado, the same formatting the
                        // VOLUMES* quantity and weight fields use.
                        quantidade = this.ObterQuantidadeFormatado(this.Produtos.CurrentObject.Quantidade);
                    }
                }
                return quantidade;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Unidade
        /// </summary>
        public string PRODUTOUNIDADE
        {
            get
            {
                string unidade = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Returns the code of the item's unit.
                        unidade = this.Produtos.CurrentObject.UnidadeItem.Codigo;
                    }
                }
                return unidade;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do IPI
        /// </summary>
        public string PRODUTOVALORIPI
        {
            get
            {
                string valor = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // IPI amount of the current item, rounded to two places and formatted with
                        // "N".
                        valor = Math.Round(this.Produtos.CurrentObject.ValorIPI, 2).ToString("N");
                    }
                }
                return valor;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total
        /// </summary>
        public string PRODUTOVALORTOTAL
        {
            get
            {
                string total = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Line total of the current item, rounded to two places and formatted with
                        // "N".
                        total = Math.Round(this.Produtos.CurrentObject.ValorTotal, 2).ToString("N");
                    }
                }
                return total;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Unitário
        /// </summary>
        public string PRODUTOVALORUNITARIO
        {
            get
            {
                string unitario = string.Empty;
                if (this._imprimirProduto)
                {
                    if (this.Produtos != null && !this.Produtos.IsAfterLast)
                    {
                        // Unit price of the current item, rounded to two places and formatted with
                        // "N".
                        unitario = Math.Round(this.Produtos.CurrentObject.ValorUnitario, 2).ToString("N");
                    }
                }
                return unitario;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Série 
        /// </summary>
        public string SERIE
        {
            get
            {
                // Returns the series text of the invoice's series.
                return this.NotaFiscal.Serie.Serie;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Alíquota do ICMS
        /// </summary>
        public string SERVICOALIQUOTAICMS
        {
            get
            {
                string aliquota = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Service ICMS rate shown as a whole percent, using the same rounding as
                        // PRODUTOALIQUOTAICMS.
                        aliquota = Math.Round(this.Servicos.CurrentObject.AliquotaICMS * 100, 0).ToString();
                    }
                }
                return aliquota;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Alíquota do ISS
        /// </summary>
        public string SERVICOALIQUOTAISS
        {
            get
            {
                // Prints nothing; it only stores the current service's ISS rate times 100 for
                // SERVICOALIQUOTAISSFORMATADO, so the template must read this before that field.
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        this._servicoAliquotaISS = this.Servicos.CurrentObject.AliquotaISS * 100;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Alíquota do ISS Formatada
        /// </summary>
        public string SERVICOALIQUOTAISSFORMATADO
        {
            get
            {
                // Prints the stored rate with two decimals and a percent sign, so a rate of 0.05
                // read earlier prints "5.00%"; before any capture it prints "0.00%".
                return string.Format("{0}%", Decimal.Round(this._servicoAliquotaISS, 2).ToString("N"));
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Base do Cálculo do ICMS
        /// </summary>
        public string SERVICOBASECALCULOICMS
        {
            get
            {
                string bicms = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // ICMS base of the current service item, rounded to two places and
                        // formatted with "N".
                        bicms = Math.Round(this.Servicos.CurrentObject.BaseCalculoICMS, 2).ToString("N");
                    }
                }
                return bicms;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Código Serviço
        /// </summary>
        public string SERVICOCODIGO
        {
            get
            {
                string codigo = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Returns the code of the current item's service.
                        codigo = this.Servicos.CurrentObject.ServicoItem.Codigo;
                    }
                }
                return codigo;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Descrição do Serviço
        /// </summary>
        public string SERVICODESCRICAO
        {
            get
            {
                // Same pending-description rule as PRODUTODESCRICAO, taking the text from the
                // current item's service record.
                if (this._servicoDescricao == null)
                {
                    this._servicoDescricao = string.Empty;
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        this._servicoDescricao = this.Servicos.CurrentObject.ServicoItem.Descricao;
                    }
                }
                return this._servicoDescricao.ToString();
            }

            set
            {
                // An empty string clears the pending text (null) so SERVICOPROXIMO can move on;
                // any other value keeps the cursor on the current service.
                if (value != string.Empty)
                {
                    this._servicoDescricao = value;
                }
                else
                {
                    this._servicoDescricao = null;
                }
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Avança serviço
        /// </summary>
        public string SERVICOPROXIMO
        {
            get
            {
                // Mirrors PRODUTOPROXIMO: with text still pending the cursor stays put and the
                // value columns blank; otherwise the cursor moves to the next service item and the
                // columns are enabled.
                if (_servicoDescricao != null)
                {
                    _imprimirServico = false;
                }
                else
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        if (!_imprimirServico || _servicoDescricao == null)
                        {
                            this.Servicos.MoveNext();
                        }
                    }
                    _imprimirServico = true;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Quantidade
        /// </summary>
        public string SERVICOQUANTIDADE
        {
            get
            {
                string quantidade = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Same quantity formatting as PRODUTOQUANTIDADE.
                        quantidade = this.ObterQuantidadeFormatado(this.Servicos.CurrentObject.Quantidade);
                    }
                }
                return quantidade;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Unidade
        /// </summary>
        public string SERVICOUNIDADE
        {
            get
            {
                string unidade = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Returns the code of the service item's unit.
                        unidade = this.Servicos.CurrentObject.UnidadeItem.Codigo;
                    }
                }
                return unidade;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do ICMS
        /// </summary>
        public string SERVICOVALORICMS
        {
            get
            {
                string vicms = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // ICMS amount of the current service item, rounded to two places and
                        // formatted with "N".
                        vicms = Math.Round(this.Servicos.CurrentObject.ValorICMS, 2).ToString("N");
                    }
                }
                return vicms;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do ISS
        /// </summary>
        public string SERVICOVALORISS
        {
            get
            {
                // Prints nothing; each read adds the current service's ISS to the running total,
                // so a row with 10.00 and one with 15.50 give 25.50. Reading it twice on one row
                // adds that row twice.
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        this._servicoValorISSTotal += this.Servicos.CurrentObject.ValorISS;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Valor do ISS Total
        /// </summary>
        public string SERVICOVALORISSTOTAL
        {
            get
            {
                // Prints the sum collected by SERVICOVALORISS so far, rounded and formatted with
                // "N"; read it only after every row has been read.
                return Decimal.Round(this._servicoValorISSTotal, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do Total
        /// </summary>
        public string SERVICOVALORTOTAL
        {
            get
            {
                string vtot = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Line total of the current service item, rounded to two places and
                        // formatted with "N".
                        vtot = Math.Round(this.Servicos.CurrentObject.ValorTotal, 2).ToString("N");
                    }
                }
                return vtot;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Unitário
        /// </summary>
        public string SERVICOVALORUNITARIO
        {
            get
            {
                string vuni = string.Empty;
                if (this._imprimirServico)
                {
                    if (this.Servicos != null && !this.Servicos.IsAfterLast)
                    {
                        // Unit price of the current service item, rounded to two places and
                        // formatted with "N".
                        vuni = Math.Round(this.Servicos.CurrentObject.ValorUnitario, 2).ToString("N");
                    }
                }
                return vuni;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora CNPJ/CPF
        /// </summary>
        public string TRANSPORTADORCNPJCPF
        {
            get
            {
                string cpj = string.Empty;
                // All TRANSPORTADOR* party fields read the carrier's person record and print empty
                // when no carrier is linked.
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    cpj = this.NotaFiscal.TransportadorNota.PessoaCredor.CNP;
                    if (cpj != string.Empty)
                    {
                        cpj = ControleFormatos.MascararCPF_CNPJ(cpj);
                    }
                }
                return cpj;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Transportadora Endereco
        /// </summary>
        public string TRANSPORTADORENDERECO
        {
            get
            {
                string endereco = string.Empty;
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    // Joins street, number and complement with spaces, then applies the same trim
                    // and double-space collapse as ENDERECOCOBRANCA, so an empty complement leaves
                    // no trailing gap.
                    endereco = string.Format("{0} {1} {2}",
                        this.NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Logradouro,
                        this.NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Numero,
                        this.NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Complemento);
                    endereco = endereco.Trim();
                    do
                    {
                        endereco = endereco.Replace("  ", " ");
                    }
                    while (endereco.IndexOf("  ") != -1);
                }
                return endereco;
            }
        }

        /// <summary>
        /// Formato XSL
        /// Código do responsável do frete. 1-Emitente / 2-Destinatário.
        /// </summary>
        public string TRANSPORTADORRESPONSAVELFRETE
        {
            get
            {
                string responsavelFrete;
                // "D" prints "2"; any other value, empty included, prints "1".
                if (NotaFiscal.ResponsavelFrete == "D")
                {
                    responsavelFrete = "2";
                }
                else
                {
                    responsavelFrete = "1";
                }
                return responsavelFrete;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora Inscrição Estadual
        /// </summary>
        public string TRANSPORTADORINSCRICAOESTADUAL
        {
            get
            {
                string ie = string.Empty;
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    // Returns the carrier's state registration exactly as stored.
                    ie = this.NotaFiscal.TransportadorNota.PessoaCredor.InscrEstadual;
                }
                return ie;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora Município
        /// </summary>
        public string TRANSPORTADORMUNICIPIO
        {
            get
            {
                string municipio = string.Empty;
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    // Returns the city name of the carrier's address.
                    municipio = this.NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Cidade.Nome;
                }
                return municipio;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora Nome/Razão Social
        /// </summary>
        public string TRANSPORTADORNOMERAZAOSOCIAL
        {
            get
            {
                string nomeRazao = string.Empty;
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    // Prefers the carrier's corporate name and falls back to its plain name when
                    // that is empty.
                    nomeRazao = this.NotaFiscal.TransportadorNota.PessoaCredor.RazaoSocial;
                    if (nomeRazao == string.Empty)
                    {
                        nomeRazao = this.NotaFiscal.TransportadorNota.PessoaCredor.Nome;
                    }
                }
                else
                {
                    // With no linked carrier, the free-text carrier name stored on the invoice is
                    // printed instead of an empty string.
                    nomeRazao = this.NotaFiscal.TransportadorNome;
                }
                return nomeRazao;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Veículo Placa
        /// </summary>
        public string TRANSPORTADORPLACAVEICULO
        {
            get
            {
                // Plate typed on the invoice; VEICULOPLACA prefers the linked vehicle's plate.
                return this.NotaFiscal.Placa;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora UF
        /// </summary>
        public string TRANSPORTADORUF
        {
            get
            {
                string uf = string.Empty;
                if (this.NotaFiscal.TransportadorNota != null)
                {
                    // Returns the state abbreviation of the carrier's address.
                    uf = this.NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.EstadoEndereco.Sigla;
                }
                return uf;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Transportadora UF Placa
        /// </summary>
        public string TRANSPORTADORUFPLACAVEICULO
        {
            get
            {
                // Plate state typed on the invoice, which VEICULOUF also uses as its fallback.
                return this.NotaFiscal.UFPlacaTransportador;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do Frete
        /// </summary>
        public string VALORFRETE
        {
            get
            {
                // Freight value as stored, rounded to two places and formatted with "N";
                // BASECALCULOICMS adds it to the base when the recipient pays it.
                return Math.Round(this.NotaFiscal.ValorFrete, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do ICMS
        /// </summary>
        public string VALORICMS
        {
            get
            {
                // ICMS total, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorTotalICMS, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do ICMS Substituição Tributária
        /// </summary>
        public string VALORICMSSUBSTITUICAO
        {
            get
            {
                // ICMS substitution total, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorICMSSubstituicao, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do ISS
        /// </summary>
        public string VALORISSQN
        {
            get
            {
                // ISS total stored on the invoice, not the sum collected by SERVICOVALORISS.
                return Math.Round(this.NotaFiscal.ValorTotalISS, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor do Seguro
        /// </summary>
        public string VALORSEGURO
        {
            get
            {
                // Insurance value, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorSeguro, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total
        /// </summary>
        public string VALORTOTAL
        {
            get
            {
                // Invoice total, rounded to two places and formatted with "N"; VALORTOTALEXTENSO
                // writes the same amount in words.
                return Math.Round(this.NotaFiscal.ValorTotalNota, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total Extenso
        /// </summary>
        public string VALORTOTALEXTENSO
        {
            get
            {
                if (this._valorTotalExtenso == null)
                {
                    // Splits the rounded total into whole reais and centavos: 1234.56 gives 1234
                    // reais and 0.56, which becomes 56 centavos after multiplying by 100.
                    decimal valorTotal = Math.Round(this.NotaFiscal.ValorTotalNota, 2);
                    // Floor goes through double; Convert.ToInt32 throws OverflowException when the
                    // total exceeds Int32.MaxValue.
                    int reais = Convert.ToInt32(Math.Floor(Convert.ToDouble(valorTotal)));
                    string extenso = string.Format("{0} reais", ControleFormatos.NumeroPorExtenso(reais));
                    decimal centavos = valorTotal - reais;
                    // The centavos part is appended only when it is above zero, so 50.00 prints
                    // just the reais words.
                    if (centavos > 0)
                    {
                        extenso += string.Format(" e {0} centavos", ControleFormatos.NumeroPorExtenso(Convert.ToInt32(centavos * 100)));
                    }
                    this._valorTotalExtenso = extenso;
                }
                return (string)this._valorTotalExtenso;
            }

            set
            {
                // A value set here replaces the generated text; setting null makes the next read
                // rebuild it.
                this._valorTotalExtenso = value;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total do IPI
        /// </summary>
        public string VALORTOTALIPI
        {
            get
            {
                // IPI total, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorTotalIPI, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total dos Produtos
        /// </summary>
        public string VALORTOTALPRODUTOS
        {
            get
            {
                // Products total, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorTotalProdutos, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Valor Total dos Serviços
        /// </summary>
        public string VALORTOTALSERVICOS
        {
            get
            {
                // Services total, rounded to two places and formatted with "N".
                return Math.Round(this.NotaFiscal.ValorTotalServicos, 2).ToString("N");
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Espécie
        /// </summary>
        public string VOLUMESESPECIE
        {
            get
            {
                // Packing kind typed on the invoice, printed as stored.
                return this.NotaFiscal.Especie;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Marca
        /// </summary>
        public string VOLUMESMARCA
        {
            get
            {
                // Package marks typed on the invoice, printed as stored.
                return this.NotaFiscal.Marca;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Número
        /// </summary>
        public string VOLUMESNUMERO
        {
            get
            {
                // Package numbering text, printed as stored.
                return this.NotaFiscal.NumeroVolumes;
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Quantidade
        /// </summary>
        public string VOLUMESQUANTIDADE
        {
            get
            {
                decimal quantidade = 0;
                double d;
                // The volume count is stored as text and parsed with the current culture; text
                // that does not parse prints as a formatted zero rather than failing.
                if (Double.TryParse(this.NotaFiscal.QuantidadeVolumes, NumberStyles.Number, null, out d))
                {
                    quantidade = Convert.ToDecimal(d);
                }
                return this.ObterQuantidadeFormatado(quantidade);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Peso Bruto
        /// </summary>
        public string VOLUMESPESOBRUTO
        {
            get
            {
                // Gross weight, using the same formatting as the quantity columns.
                return this.ObterQuantidadeFormatado(this.NotaFiscal.PesoBruto);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Peso Líquido
        /// </summary>
        public string VOLUMESPESOLIQUIDO
        {
            get
            {
                // Net weight, using the same formatting as the quantity columns.
                return this.ObterQuantidadeFormatado(this.NotaFiscal.PesoLiquido);
            }
        }
        
        /// <summary>
        /// Formato XSL
        /// Volume Tara
        /// </summary>
        public string VOLUMESTARA
        {
            get
            {
                // Tare is computed as gross minus net: 100 and 92.5 give 7.5, passed through the
                // quantity formatting.
                return this.ObterQuantidadeFormatado(this.NotaFiscal.PesoBruto - this.NotaFiscal.PesoLiquido);
            }
        }
        
        /// <summary>
        /// Formato GN
        /// Coleta
        /// </summary>
        public string COLETA
        {
            get
            {
                // Returns the collection location's name, or an empty string when none is linked.
                if (this.NotaFiscal.Coleta != null){
                    return this.NotaFiscal.Coleta.Nome;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// CONSIGNATARIO
        /// </summary>
        public string CONSIGNATARIO
        {
            get
            {
                string consignatario = string.Empty;
                // The consignee is the client's person, but every CONSIGNATARIO* party field is
                // blanked when both sender and recipient are set and the client has the same
                // AutoId as either of them, so a party is not printed twice.
                if (this.NotaFiscal.ClienteNota != null)
                {
                    consignatario = this.ObterRazaoOuNome(this.NotaFiscal.ClienteNota.PessoaCliente);
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            consignatario = string.Empty;
                        }
                    }
                }                
                return consignatario;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOCNPJ
        /// </summary>
        public string CONSIGNATARIOCNPJ
        {
            get
            {
                string cnpj = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // The client's CPF/CNPJ is masked before the same blanking rule as
                    // CONSIGNATARIO is applied.
                    cnpj = ControleFormatos.MascararCPF_CNPJ(this.NotaFiscal.ClienteNota.PessoaCliente.CNP);
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            cnpj = string.Empty;
                        }
                    }
                }   
                return cnpj;
            }
        }

        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOENDERECO
        /// </summary>
        public string CONSIGNATARIOENDERECO
        {
            get
            {
                string endereco = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // Same "street, number, complement" layout as DESTINATARIOREMETENTEENDERECO,
                    // then blanked when the client is already the sender or recipient.
                    endereco = this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Logradouro;
                    if (this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Numero > 0)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Numero);
                    }
                    if (this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Complemento != string.Empty)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Complemento);
                    }
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            endereco = string.Empty;
                        }
                    }
                }
                return endereco;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOFRETEAPAGAR
        /// </summary>
        public string CONSIGNATARIOFRETEAPAGAR
        {
            get
            {
                // Prints "X" when the consignee freight is not paid, paired with
                // CONSIGNATARIOFRETEPAGO so exactly one of the two boxes is marked.
                if (this.NotaFiscal.CosignatarioFretePago == false)
                {
                    return "X";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Prints "X" when the consignee freight is paid, and an empty string otherwise.
        /// </summary>
        public string CONSIGNATARIOFRETEPAGO
        {
            get
            {
                if (this.NotaFiscal.CosignatarioFretePago)
                {
                    return "X";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOINCRICAOESTADUAL
        /// </summary>
        public string CONSIGNATARIOINCRICAOESTADUAL
        {
            get
            {
                string ie = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // Client's state registration, cleared by the same sender/recipient rule as
                    // the other consignee fields.
                    ie = this.NotaFiscal.ClienteNota.PessoaCliente.InscrEstadual;
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            ie = string.Empty;
                        }
                    }
                }
                return ie;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOMUNICIPIO
        /// </summary>
        public string CONSIGNATARIOMUNICIPIO
        {
            get
            {
                string municipio = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // Client's city name, cleared by the same sender/recipient rule.
                    municipio = this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.Cidade.Nome;
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            municipio = string.Empty;
                        }
                    }
                }
                return municipio;
            }
        }

        /// <summary>
        /// Formato GN
        /// CONSIGNATARIOUF
        /// </summary>
        public string CONSIGNATARIOUF
        {
            get
            {
                string uf = string.Empty;
                if (this.NotaFiscal.ClienteNota != null)
                {
                    // Client's state abbreviation, cleared by the same sender/recipient rule.
                    uf = this.NotaFiscal.ClienteNota.PessoaCliente.EnderecoPessoa.EstadoEndereco.Sigla;
                    if (this.NotaFiscal.Destinatario != null && this.NotaFiscal.Remetente != null)
                    {
                        if (this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Destinatario.AutoId ||
                            this.NotaFiscal.ClienteNota.PessoaCliente.AutoId == this.NotaFiscal.Remetente.AutoId)
                        {
                            uf = string.Empty;
                        }
                    }
                }
                return uf;
            }
        }

        /// <summary>
        /// Formato XSL
        /// CREDITODEBITOCOMPLEMENTARVALOR
        /// </summary>
        public string CREDITODEBITOCOMPLEMENTARVALOR
        {
            get
            {
                // Delegates to ObterValorCreditoDebitoComplementar, which runs a query on every
                // read.
                return this.ObterValorCreditoDebitoComplementar();
            }
        }

        /// <summary>
        /// Formato GN
        /// DESTINATARIO
        /// </summary>
        public string DESTINATARIO
        {
            get
            {
                // Recipient name or corporate name via ObterRazaoOuNome; empty when no recipient
                // is linked. The other DESTINATARIO* fields apply the same null guard.
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    return this.ObterRazaoOuNome(this.NotaFiscal.Destinatario);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// DESTINATARIOCEP
        /// </summary>
        public string DESTINATARIOCEP
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Masks the recipient's CEP with ControleFormatos.MascararCEP.
                    return ControleFormatos.MascararCEP(this.NotaFiscal.Destinatario.EnderecoPessoa.CEP);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// DESTINATARIOCNPJ
        /// </summary>
        public string DESTINATARIOCNPJ
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Masks the recipient's CPF/CNPJ; unlike DESTINATARIOREMETENTECNPJCPF, the
                    // mask also runs on an empty value.
                    return ControleFormatos.MascararCPF_CNPJ(this.NotaFiscal.Destinatario.CNP);
                }
                return string.Empty;
            }
        }
        
         /// <summary>
        /// Formato GN
        /// DESTINATARIOENDERECO
        /// </summary>
        public string DESTINATARIOENDERECO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Same "street, number, complement" layout as DESTINATARIOREMETENTEENDERECO,
                    // built from the linked recipient.
                    string endereco = this.NotaFiscal.Destinatario.EnderecoPessoa.Logradouro;
                    if (this.NotaFiscal.Destinatario.EnderecoPessoa.Numero > 0)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Destinatario.EnderecoPessoa.Numero);
                    }
                    if (this.NotaFiscal.Destinatario.EnderecoPessoa.Complemento != string.Empty)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Destinatario.EnderecoPessoa.Complemento);
                    }
                    return endereco;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// DESTINATARIOINCRICAOESTADUAL
        /// </summary>
        public string DESTINATARIOINCRICAOESTADUAL
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Returns the recipient's state registration as stored.
                    return this.NotaFiscal.Destinatario.InscrEstadual;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// DESTINATARIOMUNICIPIO
        /// </summary>
        public string DESTINATARIOMUNICIPIO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Returns the city name of the recipient's address.
                    return this.NotaFiscal.Destinatario.EnderecoPessoa.Cidade.Nome;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// DESTINATARIOUF
        /// </summary>
        public string DESTINATARIOUF
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Destinatario != null)
                {
                    // Returns the state abbreviation of the recipient's address.
                    return this.NotaFiscal.Destinatario.EnderecoPessoa.EstadoEndereco.Sigla;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato GN
        /// Entrega
        /// </summary>
        public string ENTREGA
        {
            get
            {
                // Returns the delivery location's name, or an empty string when none is linked.
                if (this.NotaFiscal.Entrega != null)
                {
                    return this.NotaFiscal.Entrega.Nome;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato XSL
        /// LOCALDATAEMISSAO
        /// </summary>
        public string LOCALDATAEMISSAO
        {
            get
            {
                // Combines the current company's city with today's date in short date format, not
                // the invoice's emission date, and builds a new company controller on every read.
                string cidadeEmpresaEmissao = (new ControleEmpresa(this.telosPb)).EmpresaCorrente.Pessoa.EnderecoPessoa.Cidade.Nome;
                string separador = " ";
                DateTime dataEmissao = DateTime.Today;
                dataEmissao = dataEmissao.Date;

                return cidadeEmpresaEmissao + separador + dataEmissao.ToShortDateString();
            }
        }

        /// <summary>
        /// Formato GN
        /// NatureZacarga
        /// </summary>
        /// NaturezaCarga
        public string NATUREZACARGA
        {
            get
            {
                // Cargo nature text typed on the invoice.
                return this.NotaFiscal.NaturezaCarga;
            }
        }

        /// <summary>
        /// Formato GN
        /// NatureZaprestacao
        /// </summary>
        public string NATUREZAPRESTACAO
        {
            get
            {
                // Prints the CFOP code, the same value as CFOP.
                return this.NotaFiscal.CfopNota.Codigo;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// NUMERONOTAFISCALTRANSPORTE
        /// </summary>
        public string NUMERONOTAFISCALTRANSPORTE
        {
            get
            {
                // Zero or negative transport invoice numbers print as an empty string.
                if (this.NotaFiscal.NumeroNotaFiscalTransporte > 0)
                {
                    return this.NotaFiscal.NumeroNotaFiscalTransporte.ToString();
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHO
        /// </summary>
        public string REDESPACHO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Redispatch party's corporate name, or its name, via ObterRazaoOuNome; the
                    // other REDESPACHO* party fields share the same null guard.
                    return this.ObterRazaoOuNome(this.NotaFiscal.Redespacho);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOCNPJ
        /// </summary>
        public string REDESPACHOCNPJ
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Masks the redispatch party's CPF/CNPJ.
                    return ControleFormatos.MascararCPF_CNPJ(this.NotaFiscal.Redespacho.CNP);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOEMPRESA
        /// </summary>
        public string REDESPACHOEMPRESA
        {
            get
            {
                if (this.NotaFiscal != null)
                {
                    // Free-text redispatch company stored on the invoice; it does not depend on a
                    // linked redispatch person.
                    return this.NotaFiscal.RedespachoEmpresa;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOENDERECO
        /// </summary>
        public string REDESPACHOENDERECO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Same "street, number, complement" layout as the other address fields, built
                    // from the redispatch party.
                    string endereco = this.NotaFiscal.Redespacho.EnderecoPessoa.Logradouro;
                    if (this.NotaFiscal.Redespacho.EnderecoPessoa.Numero > 0)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Redespacho.EnderecoPessoa.Numero);
                    }
                    if (this.NotaFiscal.Redespacho.EnderecoPessoa.Complemento != string.Empty)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Redespacho.EnderecoPessoa.Complemento);
                    }
                    return endereco;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOFRETEAPAGAR
        /// </summary>
        public string REDESPACHOFRETEAPAGAR
        {
            get
            {
                // Prints "X" when redispatch freight is not paid; REDESPACHOFRETEPAGO marks the
                // opposite case.
                if (this.NotaFiscal.RedespachoFretePago == false)
                {
                    return "X";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Formato GN
        /// REDESPACHOFRETEPAGO
        /// </summary>
        public string REDESPACHOFRETEPAGO
        {
            get
            {
                // Prints "X" when redispatch freight is paid, and an empty string otherwise.
                if (this.NotaFiscal.RedespachoFretePago)
                {
                    return "X";
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOINCRICAOESTADUAL
        /// </summary>
        public string REDESPACHOINCRICAOESTADUAL
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Returns the redispatch party's state registration as stored.
                    return this.NotaFiscal.Redespacho.InscrEstadual;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOMUNICIPIO
        /// </summary>
        public string REDESPACHOMUNICIPIO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Returns the city name of the redispatch party's address.
                    return this.NotaFiscal.Redespacho.EnderecoPessoa.Cidade.Nome;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REDESPACHOUF
        /// </summary>
        public string REDESPACHOUF
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Redespacho != null)
                {
                    // Returns the state abbreviation of the redispatch party's address.
                    return this.NotaFiscal.Redespacho.EnderecoPessoa.EstadoEndereco.Sigla;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTE
        /// </summary>
        public string REMETENTE
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Sender's corporate name or name; the other REMETENTE* fields mirror the
                    // DESTINATARIO* ones for the sender.
                    return this.ObterRazaoOuNome(this.NotaFiscal.Remetente);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTECEP
        /// </summary>
        public string REMETENTECEP
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Masks the sender's CEP.
                    return ControleFormatos.MascararCEP(this.NotaFiscal.Remetente.EnderecoPessoa.CEP);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTECNPJ
        /// </summary>
        public string REMETENTECNPJ
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Masks the sender's CPF/CNPJ.
                    return ControleFormatos.MascararCPF_CNPJ(this.NotaFiscal.Remetente.CNP);
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTEENDERECO
        /// </summary>
        public string REMETENTEENDERECO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Same "street, number, complement" layout as DESTINATARIOENDERECO, built from
                    // the sender.
                    string endereco = this.NotaFiscal.Remetente.EnderecoPessoa.Logradouro;
                    if (this.NotaFiscal.Remetente.EnderecoPessoa.Numero > 0)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Remetente.EnderecoPessoa.Numero);
                    }
                    if (this.NotaFiscal.Remetente.EnderecoPessoa.Complemento != string.Empty)
                    {
                        endereco += string.Format(", {0}", this.NotaFiscal.Remetente.EnderecoPessoa.Complemento);
                    }
                    return endereco;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTEINCRICAOESTADUAL
        /// </summary>
        public string REMETENTEINCRICAOESTADUAL
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Returns the sender's state registration as stored.
                    return this.NotaFiscal.Remetente.InscrEstadual;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTEMUNICIPIO
        /// </summary>
        public string REMETENTEMUNICIPIO
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Returns the city name of the sender's address.
                    return this.NotaFiscal.Remetente.EnderecoPessoa.Cidade.Nome;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// REMETENTEUF
        /// </summary>
        public string REMETENTEUF
        {
            get
            {
                if (this.NotaFiscal != null && this.NotaFiscal.Remetente != null)
                {
                    // Returns the state abbreviation of the sender's address.
                    return this.NotaFiscal.Remetente.EnderecoPessoa.EstadoEndereco.Sigla;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Formato GN
        /// VALORMERCADORIA
        /// </summary>
        public string VALORMERCADORIA
        {
            get
            {
                // Formats the transport invoice value with "N" directly, which rounds only for
                // display, to the culture's default number of decimals.
                return this.NotaFiscal.ValorNotaFiscalTransporte.ToString("N");
            }
        }

        /// <summary>
        /// Prints the linked vehicle's city name, and an empty string when there is no vehicle or
        /// the vehicle has no city.
        /// </summary>
        public string VEICULOLOCAL
        {
            get
            {
                if (this.NotaFiscal.Veiculo != null && this.NotaFiscal.Veiculo.Cidade != null)
                {
                    return this.NotaFiscal.Veiculo.Cidade.Nome;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Prints the linked vehicle's make, or an empty string without a vehicle.
        /// </summary>
        public string VEICULOMARCA
        {
            get
            {
                if (this.NotaFiscal.Veiculo != null)
                {
                    return this.NotaFiscal.Veiculo.Marca;
                }
                return string.Empty;
            }
        }

        public string VEICULOPLACA
        {
            get
            {
                if (this.NotaFiscal.Veiculo != null)
                {
                    return this.NotaFiscal.Veiculo.Placa;
                }
                // Without a linked vehicle, falls back to the plate typed on the invoice, the same
                // value as TRANSPORTADORPLACAVEICULO.
                return this.NotaFiscal.Placa;
            }
        }

        public string VEICULOUF
        {
            get
            {
                if (this.NotaFiscal.Veiculo != null && this.NotaFiscal.Veiculo.Cidade != null)
                {
                    // Takes the state from the vehicle's city; without a vehicle or city it uses
                    // the plate state typed on the invoice.
                    return this.NotaFiscal.Veiculo.Cidade.EstadoMunicipio.Sigla;
                }
                return this.NotaFiscal.UFPlacaTransportador;
            }
        }
		#endregion

		#region Métodos Privados
        /// <summary>
        /// Preenche o hash com a classificação fiscal
        /// </summary>
        private void PreencherClassificacaoFical()
        {
            // Runs only once, and only when products exist; later calls return at once, so a
            // classification read mid-walk does not touch the cursor again.
            if (this.hashClassificacaoFiscal == null && this.Produtos != null && this.Produtos.HasObjects)
            {
                this.hashClassificacaoFiscal = new Hashtable();
                // Rewinds before enumerating and again afterwards, so the first call leaves the
                // product cursor on the first item whatever its position was before.
                this.Produtos.MoveFirst();
                foreach (ItemNFSProduto iten in this.Produtos)
                {
                    if (!this.hashClassificacaoFiscal.ContainsKey(iten.ClassificacaoFiscalItem.Codigo))
                    {
                        // Only the first item carrying each code is kept, and later duplicates are
                        // skipped: codes A, B, A yield two entries.
                        this.hashClassificacaoFiscal.Add(iten.ClassificacaoFiscalItem.Codigo, iten.ClassificacaoFiscalItem.CodigoFiscal);
                    }
                }
                this.Produtos.MoveFirst();
            }
        }
        /// <summary>
        /// Obtém a classificação fiscal pelo seu sequencial
        /// </summary>
        /// <param name="sequencial">Sequencial a ser obtido</param>
        /// <returns>Retorna a classificação fiscal do sequencial informado</returns>
        private string ObterClassificacaoFiscal(int sequencial)
        {
            // Counts positions from 1 in Hashtable enumeration order and stops on the requested
            // one; the text is formatted as "(code) CodigoFiscal".
            int i = 1;
            string classificacaoFiscal=string.Empty;
            // Requires at least sequencial entries: with two entries, position 3 fails the Count
            // check and prints empty, while position 2 stops on the second key.
            if(this.hashClassificacaoFiscal!=null && this.hashClassificacaoFiscal.Count>sequencial-1)
            {
                foreach (string chave in this.hashClassificacaoFiscal.Keys)
                {
                    classificacaoFiscal=string.Format("({0}) {1}",chave, this.hashClassificacaoFiscal[chave]);
                    if (i == sequencial)
                    {
                        break;
                    }
                    i++;
                }
            }
            return classificacaoFiscal;
        }

        /// <summary>
        /// Obtém o percentual de acordo com o código informado
        /// </summary>
        /// <returns>Percentual obtido</returns>
        private string ObterPercentualImposto()
        {
            // No caching: each read runs a fresh query joining the tax with the code in the codigo
            // field to this invoice's tax rows.
            string percentual = string.Empty;
            if (this.codigo != string.Empty)
            {
                ImpostosNaFonte ins = new ImpostosNaFonte(this.telosPb);
                ins.FilterByCodigo(this.codigo);
                ImpostosNFS inf = new ImpostosNFS(this.telosPb);
                inf.SelectPercentual();
                inf.FilterByImpostoNota(ins);
                inf.FilterByNFSOrigem(this.NotaFiscal);
                inf.LoadSet();
                // Takes the first matching row; its fraction becomes a percentage, so 0.015 prints
                // 1.50%.
                if (inf.HasObjects)
                {
                    percentual = string.Format("{0}%", Math.Round(inf.CurrentObject.Percentual * 100, 2));
                }
            }
            return percentual;
        }

        /// <summary>
        /// Obtém o valor de acordo com o código informado
        /// <returns>Valor obtido</returns> 
        /// </summary>
        private string ObterValorCreditoDebitoComplementar()
        {
            // Defaults to "0,00" rather than an empty string, so the field always shows a value.
            // The first row of this invoice with the complementary code is printed.
            string valor = "0,00";
            // Builds a fresh query on every call: complementary entries with the code in the
            // codigo field, restricted to rows of this invoice.
            if (this.codigo != string.Empty && this.codigo != null)
            {
                CreditosDebitosComplementares cdc = new CreditosDebitosComplementares(this.telosPb);
                cdc.FilterByCodigo(this.codigo);
                CreditosDebitosComplementaresNFS cdcn = new CreditosDebitosComplementaresNFS(this.telosPb);
                cdcn.FilterByCreditoDebitoComplementar(cdc);
                cdcn.FilterByNotaFiscalSaida(this.NotaFiscal);
                cdcn.LoadSet();
                if (cdcn.HasObjects)
                {
                    // The found value is formatted with "N" without an explicit rounding step.
                    valor = cdcn.CurrentObject.Valor.ToString("N");
                }
            }
            return valor;
        }

        /// <summary>
        /// Obtém o valor de acordo com o código informado
        /// <returns>Valor obtido</returns> 
        /// </summary>
        private string ObterValorImposto()
        {
            // Same query shape as ObterPercentualImposto but selects the amount, rounded to two
            // places and formatted with "N"; empty when the code is empty or no row matches.
            string valor = string.Empty;
            if (this.codigo != string.Empty)
            {
                ImpostosNaFonte ins = new ImpostosNaFonte(this.telosPb);
                ins.FilterByCodigo(this.codigo);
                ImpostosNFS inf = new ImpostosNFS(this.telosPb);
                inf.SelectValor();
                inf.FilterByImpostoNota(ins);
                inf.FilterByNFSOrigem(this.NotaFiscal);
                inf.LoadSet();
                if (inf.HasObjects)
                {
                    valor = Math.Round(inf.CurrentObject.Valor, 2).ToString("N");
                }
            }
            return valor;
        }

        public override string GerarNomeArquivoHTML()
        {
            // Builds the output name from a fixed prefix, the session user id and the current tick
            // count, so user 7 gets "NotaFiscalSaida7" followed by the ticks and ".html".
            return "NotaFiscalSaida" + this.Thread.Session.UserId + DateTime.Now.Ticks + ".html";
        }

        #endregion

        #region Static

        /// <summary>
        /// Obtém dataset com os arquivos XML que irão alimentar a classe
        /// </summary>
        /// <returns>DataSet de arquivos</returns>
        public static DataSet ObterArquivosXML(string pathAplicacao, string empresa, string prefixo)
        {
            // Delegates to the base listing with this class's root element, so only templates
            // whose root is NOTAFISCAL are offered.
            return PelsaZa.SGE.ControleSv.ControleImpressao.ObterArquivosXML(pathAplicacao, empresa, prefixo, ELEMENTO_RAIZ);
        }

        #endregion

        public override string ObterNomeElementoRaiz()
        {
            // Returns the same NOTAFISCAL constant used by ObterArquivosXML, so listing and
            // rendering agree on the root element.
            return ELEMENTO_RAIZ;
        }

        /// <summary>
        /// Obtém a Razão Social ou o Nome da Pessoa Passada
        /// </summary>
        /// <param name="p">Pessoa, pode ser EmpresaFilial, Destinatario, Redespacho, Remetente</param>
        /// <returns>Razão Social ou o Nome da Pessoa</returns>
        private string ObterRazaoOuNome(Pessoa p)
        {
            // A null person yields an empty string; a null or empty corporate name falls back to
            // Nome, which is returned as stored.
            if (p != null)
            {
                if (p.RazaoSocial != null && p.RazaoSocial != string.Empty)
                {
                    return p.RazaoSocial;
                }
                return p.Nome;
            }
            return string.Empty;
        }
	}
}
