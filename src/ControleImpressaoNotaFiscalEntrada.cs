/*
 * Supplies the field values for printing one incoming invoice from a layout file under
 * Bin/ModelosImpressao/. Each uppercase public property returns one field as a string: note header
 * values, recipient or sender data, carrier data and tax totals. Lists such as product lines,
 * service lines, retained taxes, credit or debit adjustments and chemical ranges are read from a
 * shared cursor, and the matching *PROXIMO property advances that cursor while returning an empty
 * string. A layout that reads fields and PROXIMO properties in turn therefore walks each list row
 * by row. Related records such as the ticket, its fiscal replica, the recipient and the address
 * are looked up on first use and cached in private fields for the rest of the object's life.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
    using Telos.Server.Persistence;
    using PelsaZa.SGE.ControleSv;
    using System;
    using System.IO;
    using System.Data;
    using System.Collections;
    using PelsaZa.SGE.Entidade;
    using PelsaZa.SGE.Siderurgia.Entidade;
    using PelsaZa.OfficeManager;
    using PelsaZa.OfficeManager.Entidade;
    using PelsaZa.OfficeManager.ControleGn;

    /// <summary>
    /// Caches and cursor positions are never reset by this class, so one instance covers one print
    /// run; a second pass over the same instance starts from wherever the first pass left the lists
    /// and cached texts.
    /// </summary>
    public class ControleImpressaoNotaFiscalEntrada : ControleImpressao
    {
        #region Constructor
        /// <summary>
        /// Loads the note by its id; if no record exists, _notaFiscal stays null, and the first
        /// report field that reads NotaFiscal throws.
        /// </summary>
        public ControleImpressaoNotaFiscalEntrada(TelosPersistenceBroker tpb, string arquivoXML, int idNotaFiscalEntrada)
            : base(tpb)
        {
            NotaFiscalEntrada notaFiscal = new NotaFiscalEntrada(telosPb);
            notaFiscal.AutoID = idNotaFiscalEntrada;
            // Only a note confirmed to exist is kept, so a missing id shows up as the
            // ArgumentNullException from NotaFiscal rather than as failures on empty entity
            // fields.
            if (notaFiscal.Exists())
                _notaFiscal = notaFiscal;
            // The layout name is resolved against the relative model folder; under Path.Combine, a
            // rooted arquivoXML replaces that folder entirely.
            this.arquivoXML = Path.Combine("Bin/ModelosImpressao/", arquivoXML);
        }

        /// <summary>
        /// Takes an already loaded note as given, with no existence check; passing null has the
        /// same effect as an unknown id in the other constructor.
        /// </summary>
        public ControleImpressaoNotaFiscalEntrada(TelosPersistenceBroker tpb, string arquivoXML, NotaFiscalEntrada notaFiscalEntrada)
            : base(tpb)
        {
            _notaFiscal = notaFiscalEntrada;
            this.arquivoXML = Path.Combine("Bin/ModelosImpressao/", arquivoXML);
        }
        #endregion

        #region Access Methods
        /// <summary>
        /// Single access point for the note: every field that depends on the note goes through here
        /// and throws when the constructor stored nothing.
        /// </summary>
        private NotaFiscalEntrada NotaFiscal
        {
            get
            {
                if (_notaFiscal == null)
                    throw new ArgumentNullException("Nota Fiscal de Entrada.");
                return _notaFiscal;
            }
        }

        /// <summary>
        /// Chooses the party printed as recipient or sender and caches it after the first read.
        /// </summary>
        private Pessoa DestinarioRemetente
        {
            get
            {
                if (_destinatarioRemetente == null)
                {
                    // Only when the note type is "T" and its supplier has an entry-note layout
                    // configured does the note's own company become the party; in every other
                    // case, the supplier's creditor person is used.
                    if (NotaFiscal.TipoNFE == "T" &&
                        NotaFiscal.Fornecedor.ModeloImpressaoNFEntrada != null)
                    {
                        _destinatarioRemetente = NotaFiscal.EmpresaNota.Pessoa;
                    }
                    else
                    {
                        _destinatarioRemetente = NotaFiscal.Fornecedor.PessoaCredor;
                    }
                }

                return _destinatarioRemetente;
            }
        }

        /// <summary>
        /// Prefers the address recorded on the note for the supplier and falls back to the chosen
        /// party's own address. The choice is made once and cached.
        /// </summary>
        private Endereco EnderecoDestinatarioRemetente
        {
            get
            {
                if (_enderecoDestinatarioRemetente == null)
                {
                    if (NotaFiscal.EnderecoFornecedor != null)
                    {
                        _enderecoDestinatarioRemetente = NotaFiscal.EnderecoFornecedor;
                    }
                    else
                    {
                        _enderecoDestinatarioRemetente = DestinarioRemetente.EnderecoPessoa;
                    }
                }

                return _enderecoDestinatarioRemetente;
            }
        }

        /// <summary>
        /// Finds the ticket whose generated note is this note and keeps the collection's current
        /// object. When no ticket matches, the field stays null, so the query runs again on every
        /// later read.
        /// </summary>
        private Ticket TicketNotaFiscal
        {
            get
            {
                if (_ticket == null)
                {
                    Tickets tickets = new Tickets(telosPb);
                    tickets.FilterByNFGerada(NotaFiscal);
                    tickets.LoadSet();
                    // An empty result leaves _ticket null; every TICKET* field built on it then
                    // returns an empty string.
                    if (tickets.HasObjects)
                        _ticket = tickets.CurrentObject;
                }

                return _ticket;
            }
        }

        /// <summary>
        /// Looks up the ticket's fiscal replica linked to this entry note, with the same caching as
        /// the ticket: found once and kept, or queried again on each read while none exists.
        /// </summary>
        private ReplicaDadosFiscaisTicket ReplicaTicket
        {
            get
            {
                if (_replicaDadosFiscaisTicket == null)
                {
                    ReplicasDadosFiscaisTickets replicasDadosFiscaisTickets = new ReplicasDadosFiscaisTickets(telosPb);
                    replicasDadosFiscaisTickets.FilterByNFEntrada(NotaFiscal);
                    replicasDadosFiscaisTickets.LoadSet();
                    if (replicasDadosFiscaisTickets.HasObjects)
                        _replicaDadosFiscaisTicket = replicasDadosFiscaisTickets.CurrentObject;
                }

                return _replicaDadosFiscaisTicket;
            }
        }

        /// <summary>
        /// Holds the note's product-line collection. Its cursor is shared by the PRODUTO* fields,
        /// the classification summary and the chemical-range lookup, so those features move one
        /// another's position.
        /// </summary>
        private ItensNFEProduto Produtos
        {
            get
            {
                if (_produtos == null)
                {
                    _produtos = NotaFiscal.ItensNotaFiscalEntrada;
                }

                return _produtos;
            }
        }

        private ItensNFEServico Servicos
        {
            get
            {
                if (_servicos == null)
                {
                    _servicos = NotaFiscal.NotaFiscalDoItemServico;
                }

                return _servicos;
            }
        }

        /// <summary>
        /// Loads the payable documents originating from this note. The loaded collection is cached
        /// even when empty, so the query runs at most once.
        /// </summary>
        private DocumentosPagarNFE DocumentosPagar
        {
            get
            {
                if (_documentosPagar == null)
                {
                    DocumentosPagarNFE documentosPagarNFE = new DocumentosPagarNFE(telosPb);
                    documentosPagarNFE.FilterByNFEOrigem(NotaFiscal);
                    documentosPagarNFE.LoadSet();
                    _documentosPagar = documentosPagarNFE;
                }

                return _documentosPagar;
            }
        }

        /// <summary>
        /// The note's retained-tax collection; its cursor drives the IMPOSTORETIDO* fields and is
        /// rewound by SomaTotalImpostosRetidos.
        /// </summary>
        private ImpostosNFE Impostos
        {
            get
            {
                if (_impostos == null)
                {
                    _impostos = NotaFiscal.ImpostoDaNFE;
                }

                return _impostos;
            }
        }

        private FaixasMaterial FaixasProduto
        {
            get
            {
                // Ranges are loaded only for the material of the first product line and only while
                // the cache is empty; if that line has no material the check reruns on each read.
                if (_faixasProduto == null && Produtos != null && Produtos.HasObjects)
                {
                    // The first item is read by index, so the shared product cursor stays where
                    // the product listing stands.
                    if (Produtos[0].MaterialItem != null)
                    {
                        // The chemical elements are loaded with only their code, sorted by code,
                        // and then passed as a filter so that only ranges for those elements are
                        // returned for the material.
                        ElementosQuimicos elementosQuimicos = new ElementosQuimicos(telosPb);
                        elementosQuimicos.SelectCodigo();
                        elementosQuimicos.SortByCodigo();

                        FaixasMaterial faixasMaterial = new FaixasMaterial(telosPb);
                        faixasMaterial.SelectElementoFaixaLote();
                        faixasMaterial.SelectMinimo();
                        faixasMaterial.SelectMaximo();
                        faixasMaterial.FilterByMaterialFaixaLote(Produtos[0].MaterialItem);
                        faixasMaterial.FilterByElementoFaixaLote(elementosQuimicos);
                        faixasMaterial.LoadSet();
                        _faixasProduto = faixasMaterial;
                    }
                }

                return _faixasProduto;
            }
        }

        /// <summary>
        /// The note's complementary credit and debit entries; the CREDITODEBITOCOMPLEMENTAR* fields
        /// and the product total both use this one cursor.
        /// </summary>
        private CreditosDebitosComplementaresNFE CreditosDebitosComplementares
        {
            get
            {
                if (_creditosDebitosComplementares == null)
                {
                    _creditosDebitosComplementares = NotaFiscal.CreditosDebitosNFE;
                }

                return _creditosDebitosComplementares;
            }
        }
        #endregion

        #region Parametros para o relatorio
        /// <summary>
        /// Monetary fields round to two places with Math.Round's default to-even rule (2.345
        /// becomes 2.34) and then format with the current culture's "N" pattern, which adds group
        /// separators.
        /// </summary>
        public string BASECALCULOICMS
        {
            get
            {
                return Math.Round(NotaFiscal.BaseCalculoICMS, 2).ToString("N");
            }
        }

        public string BASECALCULOICMSSUBSTITUICAO
        {
            get
            {
                return Math.Round(NotaFiscal.BaseSubstituicaoTributaria, 2).ToString("N");
            }
        }

        public string BASECALCULOISSQN
        {
            get
            {
                // The ISSQN base is the note's total service value, not a separate base field.
                return Math.Round(NotaFiscal.ValorServicos, 2).ToString("N");
            }
        }

        public string CAMPOEXTRA
        {
            get
            {
                // A fresh configuration controller is built on every read, so the current
                // company's extra-field text is fetched again each time rather than cached.
                ControleConfiguracaoNotasFiscais controleConfiguracao = new ControleConfiguracaoNotasFiscais(telosPb);
                return controleConfiguracao.ConfiguracaoNotasFiscaisEmpresaCorrente.CampoExtraNotasFiscais;
            }
        }

        public string CFOP
        {
            get
            {
                return NotaFiscal.CFOPNota.Codigo;
            }
        }

        public string CLASSIFICACAOFISCALA
        {
            get
            {
                // Builds the classification table on first use and, when it does, rewinds the
                // product cursor to the first line; reading this field in the middle of a product
                // listing restarts that listing.
                PreencherClassificacaoFical();
                return ObterClassificacaoFiscal(1);
            }
        }

        public string CLASSIFICACAOFISCALB
        {
            get
            {
                PreencherClassificacaoFical();
                return ObterClassificacaoFiscal(2);
            }
        }

        public string CLASSIFICACAOFISCALC
        {
            get
            {
                PreencherClassificacaoFical();
                return ObterClassificacaoFiscal(3);
            }
        }

        public string CREDITODEBITOCOMPLEMENTARDESCRICAO
        {
            get
            {
                string creditoDebitoComplDescricao = string.Empty;
                // Reads the current entry without advancing; CREDITODEBITOCOMPLEMENTARPROXIMO
                // moves on to the next one, and past the last entry this returns an empty string.
                if (CreditosDebitosComplementares != null && !CreditosDebitosComplementares.IsAfterLast)
                {
                    creditoDebitoComplDescricao = CreditosDebitosComplementares.CurrentObject.Descricao;
                }

                return creditoDebitoComplDescricao;
            }
        }

        public string CREDITODEBITOCOMPLEMENTARPROXIMO
        {
            get
            {
                if (CreditosDebitosComplementares != null && !CreditosDebitosComplementares.IsAfterLast)
                {
                    // Advances only while entries remain, so extra PROXIMO reads at the end are
                    // harmless and the value fields keep returning empty.
                    CreditosDebitosComplementares.MoveNext();
                }

                return string.Empty;
            }
        }

        public string CREDITODEBITOCOMPLEMENTARVALOR
        {
            get
            {
                string creditoDebitoComplValor = string.Empty;
                if (CreditosDebitosComplementares != null && !CreditosDebitosComplementares.IsAfterLast)
                {
                    creditoDebitoComplValor = Math.Round(CreditosDebitosComplementares.CurrentObject.Valor, 2).ToString("N");
                    // Debits are shown in parentheses; for example, a debit of 20 prints as
                    // (20.00) in a culture that uses a dot, while any other type prints the plain
                    // value.
                    if (CreditosDebitosComplementares.CurrentObject.TipoCreditoDebito == "D")
                    {
                        creditoDebitoComplValor = string.Format("({0})", creditoDebitoComplValor);
                    }
                }

                return creditoDebitoComplValor;
            }
        }

        public string DATAEMISSAO
        {
            get
            {
                return NotaFiscal.DataEmissao.ToString(FormatoData);
            }
        }

        public string DATASAIDAENTRADA
        {
            get
            {
                // The entry or exit date is printed as the emission date and uses the same
                // FormatoData pattern.
                return this.DATAEMISSAO;
            }
        }

        public string DESTINATARIOREMETENTECEP
        {
            get
            {
                return ControleFormatos.MascararCEP(EnderecoDestinatarioRemetente.CEP);
            }
        }

        public string DESTINATARIOREMETENTECNPJCPF
        {
            get
            {
                // The mask is applied only to a non-empty document number, so a party without one
                // prints blank instead of a bare mask.
                string destinatariRemetenteCNPJCPF = this.DestinarioRemetente.CNP;
                if (destinatariRemetenteCNPJCPF != string.Empty)
                {
                    destinatariRemetenteCNPJCPF = ControleFormatos.MascararCPF_CNPJ(destinatariRemetenteCNPJCPF);
                }

                return destinatariRemetenteCNPJCPF;
            }
        }

        public string DESTINATARIOREMETENTEBAIRRODISTRITO
        {
            get
            {
                return this.EnderecoDestinatarioRemetente.Bairro;
            }
        }

        public string DESTINATARIOREMETENTEENDERECO
        {
            get
            {
                // Builds "street, number, complement", skipping the parts that are missing: street
                // "Rua A", number 15 and complement "Sala 2" give "Rua A, 15, Sala 2", while
                // number 0 and an empty complement give just "Rua A".
                string destinatariRemetenteEndereco = EnderecoDestinatarioRemetente.Logradouro;
                if (EnderecoDestinatarioRemetente.Numero > 0)
                {
                    destinatariRemetenteEndereco = string.Format("{0}, {1}", destinatariRemetenteEndereco, EnderecoDestinatarioRemetente.Numero);
                }
                if (EnderecoDestinatarioRemetente.Complemento != string.Empty)
                {
                    destinatariRemetenteEndereco = string.Format("{0}, {1}", destinatariRemetenteEndereco, EnderecoDestinatarioRemetente.Complemento);
                }

                return destinatariRemetenteEndereco;
            }
        }

        public string DESTINATARIOREMETENTEINSCRICAOESTADUAL
        {
            get
            {
                // The state registration is worked out by the note controller from the whole note
                // rather than read from the chosen party.
                return new ControleNotaFiscal(telosPb).ObterInscricaoEstadual(NotaFiscal);
            }
        }

        public string DESTINATARIOREMETENTEMUNICIPIO
        {
            get
            {
                return this.EnderecoDestinatarioRemetente.Cidade.Nome;
            }
        }

        public string DESTINATARIOREMETENTENOMERAZAOSOCIAL
        {
            get
            {
                // The legal name is preferred, and the plain name is used when that is empty; the
                // driver, quota holder and carrier fields follow the same fallback.
                string destinatariRemetenteNomeRazaoSocial = this.DestinarioRemetente.RazaoSocial;
                if (destinatariRemetenteNomeRazaoSocial == string.Empty)
                {
                    destinatariRemetenteNomeRazaoSocial = this.DestinarioRemetente.Nome;
                }

                return destinatariRemetenteNomeRazaoSocial;
            }
        }

        public string DESTINATARIOREMETENTETELEFONEFAX
        {
            get
            {
                string destinatariRemetenteTelefoneFax = string.Empty;
                // Only the phone at the collection's current position is printed, as "(DDD)
                // number"; a party with no phones prints blank.
                if (this.DestinarioRemetente.TelefonesPessoa.HasObjects)
                {
                    destinatariRemetenteTelefoneFax = string.Format("({0}) {1}",
                                                DestinarioRemetente.TelefonesPessoa.CurrentObject.DDD,
                                                DestinarioRemetente.TelefonesPessoa.CurrentObject.Numero);
                }

                return destinatariRemetenteTelefoneFax;
            }
        }

        public string DESTINATARIOREMETENTEUF
        {
            get
            {
                return this.EnderecoDestinatarioRemetente.EstadoEndereco.Sigla;
            }
        }

        public string FAIXAQUIMICACODIGO
        {
            get
            {
                string elementoCodigo = string.Empty;
                if (FaixasProduto != null && !FaixasProduto.IsAfterLast)
                {
                    elementoCodigo = FaixasProduto.CurrentObject.ElementoFaixaLote.Codigo;
                }

                return elementoCodigo;
            }
        }

        public string FAIXAQUIMICAFAIXA
        {
            get
            {
                string faixaElemento = string.Empty;
                if (FaixasProduto != null && !FaixasProduto.IsAfterLast)
                {
                    decimal minimo = FaixasProduto.CurrentObject.Minimo;
                    decimal maximo = FaixasProduto.CurrentObject.Maximo;
                    // The minimum decides the form: with a minimum of 0.1 and a maximum of 0.3 the
                    // text is "0.1 - 0.3%", while a minimum that rounds to zero at two places,
                    // such as 0.004, gives "0.3% max".
                    if (Math.Round(minimo, 2) != 0)
                    {
                        faixaElemento = string.Format("{0} - {1}%", Math.Round(minimo, 2),
                                Math.Round(maximo, 2));
                    }
                    else
                    {
                        faixaElemento = string.Format("{0}% max", Math.Round(maximo, 2));
                    }
                }

                return faixaElemento;
            }
        }

        public string FAIXAQUIMICAPROXIMO
        {
            get
            {
                if (FaixasProduto != null && !FaixasProduto.IsAfterLast)
                {
                    // Moves to the next range only while one remains; the code and range fields
                    // then report that row, or empty past the end.
                    FaixasProduto.MoveNext();
                }

                return string.Empty;
            }
        }

        public string HORASAIDA
        {
            get
            {
                // The exit time is the server clock at the moment the field is read, in the
                // culture's short time format, not a value stored on the note.
                return System.DateTime.Now.ToShortTimeString();
            }
        }

        public string IMPOSTORETIDOCODIGO
        {
            get
            {
                string impostoRetidoCodigo = string.Empty;
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    impostoRetidoCodigo = Impostos.CurrentObject.ImpostoNota.Codigo;
                }

                return impostoRetidoCodigo;
            }
        }

        public string IMPOSTORETIDODESCRICAO
        {
            get
            {
                string impostoRetidoDescricao = string.Empty;
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    impostoRetidoDescricao = Impostos.CurrentObject.ImpostoNota.Descricao;
                }

                return impostoRetidoDescricao;
            }
        }

        public string IMPOSTORETIDOLEI
        {
            get
            {
                string impostoRetidoLei = string.Empty;
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    impostoRetidoLei = Impostos.CurrentObject.ImpostoNota.LeiImposto;
                }

                return impostoRetidoLei;
            }
        }

        public string IMPOSTORETIDOPERCENTUAL
        {
            get
            {
                string impostoRetidoPercentual = string.Empty;
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    // The stored percentage is a fraction, so it is multiplied by 100 and rounded
                    // to two places before the "%" is added; a stored 0.015 prints as 1.5 percent.
                    impostoRetidoPercentual = string.Format("{0}%", Math.Round((Impostos.CurrentObject.Percentual * 100), 2));
                }

                return impostoRetidoPercentual;
            }
        }

        public string IMPOSTORETIDOPROXIMO
        {
            get
            {
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    Impostos.MoveNext();
                }

                return string.Empty;
            }
        }

        public string IMPOSTORETIDOVALOR
        {
            get
            {
                string impostoRetidoValor = string.Empty;
                if (Impostos != null && !Impostos.IsAfterLast)
                {
                    impostoRetidoValor = Math.Round(Impostos.CurrentObject.Valor, 2).ToString("N");
                    // Retained tax values are always wrapped in parentheses, whatever their sign.
                    impostoRetidoValor = string.Format("({0})", impostoRetidoValor);
                }

                return impostoRetidoValor;
            }
        }

        public string MOTORISTACNPJCPF
        {
            get
            {
                string motoristaCNPJCPF = string.Empty;
                // Driver data comes from the ticket's fiscal replica; when there is no replica or
                // no driver, the field is blank.
                if (ReplicaTicket != null && ReplicaTicket.Motorista != null)
                {
                    motoristaCNPJCPF = ReplicaTicket.Motorista.PessoaMotorista.CNP;
                    if (motoristaCNPJCPF != string.Empty)
                    {
                        motoristaCNPJCPF = ControleFormatos.MascararCPF_CNPJ(motoristaCNPJCPF);
                    }
                }

                return motoristaCNPJCPF;
            }
        }

        public string MOTORISTANOMERAZAOSOCIAL
        {
            get
            {
                string motoristaNomeRazaoSocial = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.Motorista != null)
                {
                    motoristaNomeRazaoSocial = ReplicaTicket.Motorista.PessoaMotorista.RazaoSocial;
                    if (motoristaNomeRazaoSocial == string.Empty)
                    {
                        motoristaNomeRazaoSocial = ReplicaTicket.Motorista.PessoaMotorista.Nome;
                    }
                }

                return motoristaNomeRazaoSocial;
            }
        }

        public string NATUREZAOPERACAO
        {
            get
            {
                return NotaFiscal.CFOPNota.Descricao;
            }
        }

        public string NUMERO
        {
            get
            {
                // The number is zero-padded to six digits: 123 prints as 000123, and numbers with
                // more digits print in full.
                return NotaFiscal.Numero.ToString("000000");
            }
        }

        public string OBSERVACAO
        {
            get
            {
                // Computed once by wrapping the note's observation to quantidadeColunas columns;
                // the setter can replace the cached text, and setting null forces the wrap to run
                // again on the next read.
                if (_observacao == null)
                    _observacao = this.ObterQuebraLinhaFormatado(NotaFiscal.Observacao, quantidadeColunas);				
                return _observacao;
            }
            set
            {
                _observacao = value;
            }
        }

        public string OUTRASDESPESASACESSORIAS
        {
            get
            {
                return Math.Round(NotaFiscal.Despesas, 2).ToString("N");
            }
        }

        public string PRODUTOALIQUOTAICMS
        {
            get
            {
                string produtoAliquotaICMS = string.Empty;
                // Like the other product columns, this one prints only while _imprimirProduto is
                // set and the cursor is on a line; PRODUTOPROXIMO clears that flag while a
                // description is still pending.
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    // The rate is stored as a fraction and printed as a whole percentage, with
                    // to-even rounding: 0.18 gives 18 and 0.125 gives 12.
                    produtoAliquotaICMS = Math.Round((Produtos.CurrentObject.AliquotaICMS * 100), 0).ToString();
                }

                return produtoAliquotaICMS;
            }
        }

        public string PRODUTOALIQUOTAIPI
        {
            get
            {
                string produtoAliquotaIPI = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoAliquotaIPI = Math.Round((Produtos.CurrentObject.AliquotaIPI * 100), 0).ToString();
                }

                return produtoAliquotaIPI;
            }
        }

        public string PRODUTOCLASSIFICACAOFISCAL
        {
            get
            {
                string produtoClassificacaoFiscal = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoClassificacaoFiscal = Produtos.CurrentObject.ClassificacaoFiscalItem.Codigo;
                }

                return produtoClassificacaoFiscal;
            }
        }

        public string PRODUTOCLASSIFICACAOFISCALESTRUTURA
        {
            get
            {
                string produtoClassificacaoFiscalEstrutura = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoClassificacaoFiscalEstrutura = Produtos.CurrentObject.ClassificacaoFiscalItem.CodigoFiscal;
                }

                return produtoClassificacaoFiscalEstrutura;
            }
        }

        public string PRODUTOCODIGO
        {
            get
            {
                string produtoCodigo = string.Empty;
                // The code is the material's id, so a line without a material prints no code even
                // while the other columns print.
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast && Produtos.CurrentObject.MaterialItem != null)
                {
                    produtoCodigo = Produtos.CurrentObject.MaterialItem.AutoId.ToString();
                }

                return produtoCodigo;
            }
        }

        public string PRODUTOCODIGOSITUACAOTRIBUTARIA
        {
            get
            {
                string produtoCodigoSituacaoTributaria = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    // The tax-situation code is the two partial codes joined directly; "1" and
                    // "23" print as "123".
                    produtoCodigoSituacaoTributaria = Produtos.CurrentObject.SituacaoTributariaItemA.Codigo +
                                                        Produtos.CurrentObject.SituacaoTributariaItemB.Codigo;
                }

                return produtoCodigoSituacaoTributaria;
            }
        }

        public string PRODUTODESCRICAO
        {
            get
            {
                // The current line's description is cached on first read, and the cache stays
                // filled until the setter receives an empty string. Unlike the numeric columns,
                // this field does not check _imprimirProduto.
                if (_produtoDescricao == null)
                {
                    _produtoDescricao = string.Empty;
                    if (Produtos != null && !Produtos.IsAfterLast)
                    {
                        _produtoDescricao = Produtos.CurrentObject.DescricaoMaterial;
                    }
                }

                return _produtoDescricao.ToString();
            }
            set
            {
                // A non-empty value replaces the pending description text, and an empty string
                // clears the cache. Clearing it is the only way PRODUTOPROXIMO can advance again,
                // and the next read then takes the description of the line the cursor is on.
                if (value != string.Empty)
                {
                    _produtoDescricao = value;
                    return;
                }

                _produtoDescricao = null;
            }
        }

        public string PRODUTOPROXIMO
        {
            get
            {
                // While a description is still cached, the cursor stays on the same line and the
                // other product columns are switched off, so their reads return empty strings
                // until the description is released.
                if (_produtoDescricao != null)
                {
                    _imprimirProduto = false;
                }
                else
                {
                    if (Produtos != null && !Produtos.IsAfterLast)
                    {
                        // In this branch the cached description is always null, so the cursor
                        // advances whenever lines remain.
                        if (!_imprimirProduto || _produtoDescricao == null)
                        {
                            Produtos.MoveNext();
                        }
                    }

                    // After a release, the columns are switched back on for the line the cursor
                    // now points to, or stay empty if the cursor has passed the last line.
                    _imprimirProduto = true;
                }
                
                return string.Empty;
            }
        }

        public string PRODUTOQUANTIDADE
        {
            get
            {
                string produtoQuantidade = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoQuantidade = ObterQuantidadeFormatado(Produtos.CurrentObject.Quantidade);
                }

                return produtoQuantidade;
            }
        }

        public string PRODUTOUNIDADE
        {
            get
            {
                string produtoUnidade = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoUnidade = Produtos.CurrentObject.UnidadeCompra.Codigo;
                }

                return produtoUnidade;
            }
        }

        public string PRODUTOVALORIPI
        {
            get
            {
                string produtoValorIPI = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoValorIPI = Math.Round(Produtos.CurrentObject.ValorIPI,2).ToString("N");
                }

                return produtoValorIPI;
            }
        }

        public string PRODUTOVALORTOTAL
        {
            get
            {
                string produtoValorTotal = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoValorTotal = Math.Round(Produtos.CurrentObject.ValorTotal,2).ToString("N");
                }

                return produtoValorTotal;
            }
        }

        public string PRODUTOVALORUNITARIO
        {
            get
            {
                string produtoValorUnitario = string.Empty;
                if (_imprimirProduto && Produtos != null && !Produtos.IsAfterLast)
                {
                    produtoValorUnitario = Math.Round(Produtos.CurrentObject.ValorUnitario, 2).ToString("N");
                }

                return produtoValorUnitario;
            }
        }

        public string SELO
        {
            get
            {
                return NotaFiscal.Selo;
            }
        }

        public string SERIE
        {
            get
            {
                return NotaFiscal.Serie;
            }
        }

        public string SERVICOCODIGO
        {
            get
            {
                string servicoCodigo = string.Empty;
                // Service columns follow the same scheme as products, using _imprimirServico, the
                // cached SERVICODESCRICAO and SERVICOPROXIMO.
                if (_imprimirServico && Servicos != null && !Servicos.IsAfterLast)
                {
                    servicoCodigo = Servicos.CurrentObject.ServicoItem.Codigo;
                }

                return servicoCodigo;
            }
        }

        public string SERVICODESCRICAO
        {
            get
            {
                if (_servicoDescricao == null)
                {
                    _servicoDescricao = string.Empty;
                    if (Servicos != null && !Servicos.IsAfterLast)
                    {
                        _servicoDescricao = Servicos.CurrentObject.ServicoItem.Descricao;
                    }
                }

                return _servicoDescricao.ToString();
            }
            set
            {
                if (value != string.Empty)
                {
                    _servicoDescricao = value;
                    return;
                }

                _servicoDescricao = null;
            }
        }

        public string SERVICOPROXIMO
        {
            get
            {
                // Mirrors PRODUTOPROXIMO: a pending service description blocks advancing and
                // blanks the other service columns, and releasing it through the setter lets the
                // next call move on.
                if (_servicoDescricao != null)
                {
                    _imprimirServico = false;
                }
                else
                {
                    if (Servicos != null && !Servicos.IsAfterLast)
                    {
                        if (!_imprimirServico || _servicoDescricao == null)
                        {
                            Servicos.MoveNext();
                        }
                    }

                    _imprimirServico = true;
                }
                
                return string.Empty;
            }
        }

        public string SERVICOQUANTIDADE
        {
            get
            {
                string servicoQuantidade = string.Empty;
                if (_imprimirServico && Servicos != null && !Servicos.IsAfterLast)
                {
                    servicoQuantidade = ObterQuantidadeFormatado(Servicos.CurrentObject.Quantidade);
                }

                return servicoQuantidade;
            }
        }

        public string SERVICOUNIDADE
        {
            get
            {
                string servicoUnidade = string.Empty;
                if (_imprimirServico && Servicos != null && !Servicos.IsAfterLast)
                {
                    servicoUnidade = Servicos.CurrentObject.UnidadeItem.Codigo;
                }

                return servicoUnidade;
            }
        }

        public string SERVICOVALORTOTAL
        {
            get
            {
                string servicoValorTotal = string.Empty;
                if (_imprimirServico && Servicos != null && !Servicos.IsAfterLast)
                {
                    servicoValorTotal = Math.Round(Servicos.CurrentObject.ValorTotal, 2).ToString("N");
                }

                return servicoValorTotal;
            }
        }

        public string SERVICOVALORUNITARIO
        {
            get
            {
                string servicoValorUnitario = string.Empty;
                if (_imprimirServico && Servicos != null && !Servicos.IsAfterLast)
                {
                    servicoValorUnitario = Math.Round(Servicos.CurrentObject.ValorUnitario, 2).ToString("N");
                }

                return servicoValorUnitario;
            }
        }

        public string TICKETCLASSECARVAOCODIGO
        {
            get
            {
                string ticketClasseCarvaoCodigo = string.Empty;
                // Coal class, density, guide, supplier-note, humidity and seal fields all come
                // from the fiscal replica and print blank when no replica is linked to the note.
                if (ReplicaTicket != null)
                {
                    ticketClasseCarvaoCodigo = ReplicaTicket.ClasseCarvaoRecebido.Codigo;
                }

                return ticketClasseCarvaoCodigo;
            }
        }

        public string TICKETCLASSECARVAODESCRICAO
        {
            get
            {
                string ticketClasseCarvaoDescricao = string.Empty;
                if (ReplicaTicket != null)
                {
                    ticketClasseCarvaoDescricao = ReplicaTicket.ClasseCarvaoRecebido.Descricao;
                }

                return ticketClasseCarvaoDescricao;
            }
        }

        public string TICKETCOTISTACODIGO
        {
            get
            {
                string ticketCotistaCodigo = string.Empty;
                // Quota-holder fields come from the ticket itself, not from the replica, and need
                // both a ticket and a quota holder to print.
                if (TicketNotaFiscal != null && TicketNotaFiscal.Cotista != null)
                {
                    ticketCotistaCodigo = TicketNotaFiscal.Cotista.Codigo.ToString();
                }

                return ticketCotistaCodigo;
            }
        }

        public string TICKETCOTISTANOMERAZAOSOCIAL
        {
            get
            {
                string ticketCotistaNomeRazaoSocial = string.Empty;
                if (TicketNotaFiscal != null && TicketNotaFiscal.Cotista != null)
                {
                    ticketCotistaNomeRazaoSocial = TicketNotaFiscal.Cotista.PessoaCredor.RazaoSocial;
                    if (ticketCotistaNomeRazaoSocial == string.Empty)
                    {
                        ticketCotistaNomeRazaoSocial = TicketNotaFiscal.Cotista.PessoaCredor.Nome;
                    }
                }

                return ticketCotistaNomeRazaoSocial;
            }
        }

        public string TICKETDENSIDADE
        {
            get
            {
                string TicketDensidade = string.Empty;
                if (ReplicaTicket != null)
                {
                    TicketDensidade = ObterQuantidadeFormatado(ReplicaTicket.Densidade);
                }

                return TicketDensidade;
            }
        }

        public string TICKETDENSIDADESECA
        {
            get
            {
                string TicketDensidade = string.Empty;
                if (ReplicaTicket != null)
                {
                    TicketDensidade = ObterQuantidadeFormatado(ReplicaTicket.DensidadeSeca);
                }

                return TicketDensidade;
            }
        }

        public string TICKETGUIAAMBIENTALNUMERO
        {
            get
            {
                string ticketNumeroGuia = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.Guia != null)
                {
                    ticketNumeroGuia = ReplicaTicket.Guia.Numero;
                }

                return ticketNumeroGuia;
            }
        }

        public string TICKETGUIAAMBIENTALTIPOCODIGO
        {
            get
            {
                string ticketGuiaAmbientalTipoCodigo = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.Guia != null)
                {
                    ticketGuiaAmbientalTipoCodigo = ReplicaTicket.Guia.TipoGuia.Codigo;
                }

                return ticketGuiaAmbientalTipoCodigo;
            }
        }

        public string TICKETNOTAFISCALFORNECEDORDATAEMISSAO
        {
            get
            {
                string ticketNotaFiscalFormecedorDataEmissao = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.NFFornecedor != null)
                {
                    ticketNotaFiscalFormecedorDataEmissao = ReplicaTicket.NFFornecedor.DataEmissao.ToString(FormatoData);
                }

                return ticketNotaFiscalFormecedorDataEmissao;
            }
        }

        public string TICKETNOTAFISCALFORNECEDORNUMERO
        {
            get
            {
                string ticketNotaFiscalFormecedorNumero = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.NFFornecedor != null)
                {
                    ticketNotaFiscalFormecedorNumero = ReplicaTicket.NFFornecedor.NumeroNF.ToString();
                }

                return ticketNotaFiscalFormecedorNumero;
            }
        }

        public string TICKETNOTAFISCALFORNECEDORPESOBRUTO
        {
            get
            {
                string ticketNotaFiscalFornecedorPesoBruto = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.NFFornecedor != null)
                {
                    // Supplier weights are rounded to whole units, to-even at .5, and grouped by
                    // thousands with no fraction digits; 12345.6 prints as 12,346 in a culture
                    // that uses commas for grouping.
                    ticketNotaFiscalFornecedorPesoBruto = Math.Round(Convert.ToDecimal(ReplicaTicket.NFFornecedor.PesoBruto), 0).ToString("#,##0.");
                }

                return ticketNotaFiscalFornecedorPesoBruto;
            }
        }

        public string TICKETNOTAFISCALFORNECEDORPESOLIQUIDO
        {
            get
            {
                string ticketNotaFiscalFornecedorPesoLiquido = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.NFFornecedor != null)
                {
                    ticketNotaFiscalFornecedorPesoLiquido = Math.Round(Convert.ToDecimal(ReplicaTicket.NFFornecedor.PesoLiquido), 0).ToString("#,##0.");
                }

                return ticketNotaFiscalFornecedorPesoLiquido;
            }
        }

        public string TICKETNOTAFISCALFORNECEDORVOLUMESQUANTIDADE
        {
            get
            {
                string ticketNotaFiscalFormecedorVolumesQuantidade = string.Empty;
                if (ReplicaTicket != null && ReplicaTicket.NFFornecedor != null)
                {
                    ticketNotaFiscalFormecedorVolumesQuantidade = ObterQuantidadeFormatado(ReplicaTicket.NFFornecedor.Metragem);
                }

                return ticketNotaFiscalFormecedorVolumesQuantidade;
            }
        }

        public string TICKETNUMERO
        {
            get
            {
                string ticketNumero = string.Empty;
                if (TicketNotaFiscal != null)
                {
                    ticketNumero = TicketNotaFiscal.Numero.ToString();
                }

                return ticketNumero;
            }
        }

        public string TICKETNUMEROAPEFDCC
        {
            get
            {
                string ticketNumeroAPEFDCC = string.Empty;
                if (ReplicaTicket != null)
                {
                    ticketNumeroAPEFDCC = ReplicaTicket.NumeroAPEF;
                }

                return ticketNumeroAPEFDCC;
            }
        }

        public string TICKETPROCESSODESMATE
        {
            get
            {
                string ticketProcessoDesmate = string.Empty;
                if (ReplicaTicket != null)
                {
                    ticketProcessoDesmate = ReplicaTicket.ProcessoDesmate;
                }

                return ticketProcessoDesmate;
            }
        }

        public string TICKETUMIDADE
        {
            get
            {
                string ticketUmidade = string.Empty;
                if (ReplicaTicket != null)
                {
                    // Humidity is stored as a fraction, so 0.125 prints as 12.5 followed by a
                    // percent sign, after rounding to two places.
                    ticketUmidade = string.Format("{0}%", Math.Round((ReplicaTicket.Umidade * 100), 2));
                }

                return ticketUmidade;
            }
        }

        public string TICKETSELO
        {
            get
            {
                string ticketSelo = string.Empty;
                if (ReplicaTicket != null)
                {
                    ticketSelo = ReplicaTicket.SeloIEF;
                }

                return ticketSelo;
            }
        }

        public string TRANSPORTADORCNPJCPF
        {
            get
            {
                string transportadorCNPJCPF = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    transportadorCNPJCPF = NotaFiscal.TransportadorNota.PessoaCredor.CNP;
                    if (transportadorCNPJCPF != string.Empty)
                    {
                        transportadorCNPJCPF = ControleFormatos.MascararCPF_CNPJ(transportadorCNPJCPF);
                    }
                }

                return transportadorCNPJCPF;
            }
        }

        public string TRANSPORTADORENDERECO
        {
            get
            {
                string transportadorEndereco = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    // The street, number and complement are joined with single spaces and then
                    // trimmed, so empty parts leave only inner gaps, which the loop below removes.
                    transportadorEndereco = string.Format("{0} {1} {2}",
                        NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Logradouro,
                        NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Numero,
                        NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Complemento).Trim();

                    // Each pass of Replace turns pairs of spaces into single spaces, and the loop
                    // repeats until none remain; "A   B" becomes "A  B" and then "A B".
                    do
                    {
                        transportadorEndereco = transportadorEndereco.Replace("  ", " ");
                    }while (transportadorEndereco.IndexOf("  ") != -1);
                }

                return transportadorEndereco;
            }
        }

        public string TRANSPORTADORINSCRICAOESTADUAL
        {
            get
            {
                string transportadorInscrEstadual = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    transportadorInscrEstadual = NotaFiscal.TransportadorNota.PessoaCredor.InscrEstadual;
                }

                return transportadorInscrEstadual;
            }
        }

        public string TRANSPORTADORMUNICIPIO
        {
            get
            {
                string transportadorMunicipio = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    transportadorMunicipio = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Cidade.Nome;
                }

                return transportadorMunicipio;
            }
        }

        public string TRANSPORTADORNOMERAZAOSOCIAL
        {
            get
            {
                string transportadorNomeRazaoSocial = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    transportadorNomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.RazaoSocial;
                    if (transportadorNomeRazaoSocial == string.Empty)
                    {
                        transportadorNomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.Nome;
                    }
                }
                else
                {
                    // With no linked carrier record, the free-text carrier name typed on the note
                    // is printed instead.
                    transportadorNomeRazaoSocial = NotaFiscal.TransportadorNome;
                }

                return transportadorNomeRazaoSocial;
            }
        }

        public string TRANSPORTADORPLACAVEICULO
        {
            get
            {
                return NotaFiscal.PlacaTransportador;
            }
        }

        public string TRANSPORTADORRESPONSAVELFRETE
        {
            get
            {
                string transportadorResponsavelFrete;
                // A freight-responsible value of "D" maps to "2", and every other value, including
                // empty, maps to "1".
                if (NotaFiscal.ResponsavelFrete == "D")
                    transportadorResponsavelFrete = "2";
                else
                    transportadorResponsavelFrete = "1";

                return transportadorResponsavelFrete;
            }
        }

        public string TRANSPORTADORUF
        {
            get
            {
                string transportadorUF = string.Empty;
                if (NotaFiscal.TransportadorNota != null)
                {
                    transportadorUF = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.EstadoEndereco.Sigla;
                }

                return transportadorUF;
            }
        }

        public string TRANSPORTADORUFPLACAVEICULO
        {
            get
            {
                return NotaFiscal.UFPlacaTransportador;
            }
        }

        public string VALORFRETE
        {
            get
            {
                return Math.Round(NotaFiscal.ValorFrete, 2).ToString("N");
            }
        }

        public string VALORICMS
        {
            get
            {
                return Math.Round(NotaFiscal.ValorICMS, 2).ToString("N");
            }
        }

        public string VALORICMSSUBSTITUICAO
        {
            get
            {
                return Math.Round(NotaFiscal.ValorSubstituicaoTributaria, 2).ToString("N");
            }
        }

        public string VALORISSQN
        {
            get
            {
                return Math.Round(NotaFiscal.ValorISS, 2).ToString("N");
            }
        }

        public string VALORSEGURO
        {
            get
            {
                return Math.Round(NotaFiscal.ValorSeguro, 2).ToString("N");
            }
        }

        public string VALORTOTAL
        {
            get
            {
                return Math.Round(NotaFiscal.ValorTotal, 2).ToString("N");
            }
        }

        public string VALORTOTALEXTENSO
        {
            get
            {
                // The text is built once and cached; the setter can override it, and setting it to
                // null causes it to be built again on the next read.
                if (_valorTotalExtenso == null)
                {
                    decimal valorTotal = Math.Round(NotaFiscal.ValorTotal, 2);
                    // The whole part goes through double and Floor; totals beyond the Int32 range
                    // make Convert.ToInt32 throw an OverflowException.
                    int valor = Convert.ToInt32(Math.Floor(Convert.ToDouble(valorTotal)));

                    string valorExtenso = string.Format("{0} reais", ControleFormatos.NumeroPorExtenso(valor));

                    // The cents are what is left after the whole part: 1234.56 gives 1234 written
                    // as words plus "reais", then 0.56 adds the words for 56 plus "centavos".
                    decimal valorDecimal = valorTotal - valor;

                    if (valorDecimal > 0)
                    {
                        // When there are no cents, as with 1234.00, the text ends after "reais".
                        valorExtenso += string.Format(" e {0} centavos", ControleFormatos.NumeroPorExtenso(Convert.ToInt32(valorDecimal * 100)));
                    }

                    _valorTotalExtenso = valorExtenso;
                }

                return (string)_valorTotalExtenso;
            }
            set
            {
                _valorTotalExtenso = value;
            }
        }

        public string VALORTOTALIPI
        {
            get
            {
                return Math.Round(NotaFiscal.ValorIPI, 2).ToString("N");
            }
        }

        public string VALORTOTALPRODUTOS
        {
            get
            {
                // The printed product total includes the flagged complementary entries: products
                // 1000 with a flagged credit of 50 and a flagged debit of 20 give 1030.
                decimal valorTotalProdutos = NotaFiscal.ValorProdutos + SomaTotalCreditosDebitosComplementares();
                return Math.Round(valorTotalProdutos, 2).ToString("N");
            }
        }

        public string VALORTOTALPRODUTOSMENOSIMPOSTOSRETIDOS
        {
            get
            {
                // Same total as VALORTOTALPRODUTOS, less every retained tax: 1000 + 30 - 45 prints
                // as 985.00 in the "N" format.
                decimal valorTotalProdutos = NotaFiscal.ValorProdutos +
                                             SomaTotalCreditosDebitosComplementares() -
                                             SomaTotalImpostosRetidos();
                return Math.Round(valorTotalProdutos, 2).ToString("N");
            }
        }

        public string VOLUMESESPECIE
        {
            get
            {
                return NotaFiscal.Especie;
            }
        }

        public string VOLUMESMARCA
        {
            get
            {
                return NotaFiscal.Marca;
            }
        }

        public string VOLUMESNUMERO
        {
            get
            {
                return NotaFiscal.NumeroVolumes;
            }
        }

        public string VOLUMESPESOBRUTO
        {
            get
            {
                return ObterQuantidadeFormatado(NotaFiscal.PesoBruto);               
            }
        }

        public string VOLUMESPESOLIQUIDO
        {
            get
            {
                return ObterQuantidadeFormatado(NotaFiscal.PesoLiquido);               
            }
        }

        public string VOLUMESQUANTIDADE
        {
            get
            {
                return ObterQuantidadeFormatado(NotaFiscal.QuantidadeVolumes);
            }
        }
        #endregion

        #region Metodos Auxiliares
        /// <summary>
        /// Nets the complementary entries that are marked for inclusion in the printed product
        /// total; entries without the flag are skipped whatever their type.
        /// </summary>
        private decimal SomaTotalCreditosDebitosComplementares()
        {
            decimal totalCreditosDebitosCompl = 0;

            if (CreditosDebitosComplementares != null && CreditosDebitosComplementares.HasObjects)
            {
                // Rewinds the cursor shared with the CREDITODEBITOCOMPLEMENTAR* fields, so reading
                // a total changes the position of any walk through those entries.
                CreditosDebitosComplementares.MoveFirst();
                foreach (CreditoDebitoComplementarNFE creditoDebitoCompl in CreditosDebitosComplementares)
                {
                    if (creditoDebitoCompl.SomarTotalProdutosImpressao)
                    {
                        // Type "C" adds to the sum, and every other type, not only "D", subtracts.
                        if (creditoDebitoCompl.TipoCreditoDebito == "C")
                        {
                            totalCreditosDebitosCompl = totalCreditosDebitosCompl + creditoDebitoCompl.Valor;
                        }
                        else
                        {
                            totalCreditosDebitosCompl = totalCreditosDebitosCompl - creditoDebitoCompl.Valor;
                        }
                    }
                }
            }

            return totalCreditosDebitosCompl;
        }

        /// <summary>
        /// Adds up every retained tax with no filtering; an empty or missing collection gives 0.
        /// </summary>
        private decimal SomaTotalImpostosRetidos()
        {
            decimal totalImpostos = 0;

            if (Impostos != null && Impostos.HasObjects)
            {
                // Rewinds the cursor the IMPOSTORETIDO* fields read, with the same side effect on
                // an ongoing listing as for the credit and debit sum.
                Impostos.MoveFirst();
                foreach (ImpostoNFE impostoRetido in Impostos)
                {
                    totalImpostos += impostoRetido.Valor;
                }
            }

            return totalImpostos;
        }

        /// <summary>
        /// Builds, once, a table from each distinct classification code on the product lines to its
        /// fiscal code. With no product lines, the table stays null and the check runs again on
        /// each call.
        /// </summary>
        private void PreencherClassificacaoFical()
        {
            // The table is built only once, so later changes to the product lines are not
            // reflected in the CLASSIFICACAOFISCAL* fields.
            if (hashClassificacaoFiscal == null && Produtos != null && Produtos.HasObjects)
            {
                hashClassificacaoFiscal = new Hashtable();

                Produtos.MoveFirst();
                foreach (ItemNFEProduto produto in Produtos)
                {
                    // When several lines share a code, the first line's fiscal code is the one
                    // kept.
                    if (!hashClassificacaoFiscal.ContainsKey(produto.ClassificacaoFiscalItem.Codigo))
                    {
                        hashClassificacaoFiscal.Add(produto.ClassificacaoFiscalItem.Codigo, produto.ClassificacaoFiscalItem.CodigoFiscal);
                    }
                }

                // Rewinds the shared product cursor after the scan, leaving it on the first line.
                Produtos.MoveFirst();
            }
        }

        /// <summary>
        /// Returns the entry at a 1-based position in the table as "(code) fiscal code", or empty
        /// when the table has fewer entries than that position.
        /// </summary>
        private string ObterClassificacaoFiscal(int sequencial)
        {
            int seq = 1;
            string classificacaoFiscal = string.Empty;

            // With two entries, position 3 fails the check (2 > 2 is false) and returns empty,
            // while position 2 stops on the second key the loop visits.
            if (hashClassificacaoFiscal != null && hashClassificacaoFiscal.Count > (sequencial - 1))
            {
                // Hashtable keys come out in the table's own order, not in insertion or product
                // order, so which code is printed as A, B or C follows that enumeration.
                foreach (string codigo in hashClassificacaoFiscal.Keys)
                {
                    classificacaoFiscal = string.Format("({0}) {1}", codigo, hashClassificacaoFiscal[codigo]);
                    if (seq == sequencial)
                        break;
                    seq++;
                }
            }

            return classificacaoFiscal;
        }
        #endregion

        #region Imprimir
        /// <summary>
        /// The HTML file name joins the session user id and the current tick count, so repeated
        /// prints by the same user get distinct names.
        /// </summary>
        public override string GerarNomeArquivoHTML()
        {
            return "NotaFiscal" + Thread.Session.UserId + System.DateTime.Now.Ticks + ".html";
        }

        /// <summary>
        /// Static lookup of the available layouts, which passes this class's root element to the
        /// base search.
        /// </summary>
        public static DataSet ObterArquivosXML(string pathAplicacao, string empresa, string prefixo)
        {
            return ControleImpressao.ObterArquivosXML(pathAplicacao, empresa, prefixo, ELEMENTO_RAIZ);
        }

        /// <summary>
        /// Returns the same constant used by ObterArquivosXML, so the layout lookup and the print
        /// run agree on the root element.
        /// </summary>
        public override string ObterNomeElementoRaiz()
        {
            return ELEMENTO_RAIZ;
        }
        #endregion

        #region Constants
        /// <summary>
        /// Root element name shared by the layout search and ObterNomeElementoRaiz.
        /// </summary>
        private const string ELEMENTO_RAIZ = "NOTAFISCAL";
        #endregion

        #region Attributes
        /// <summary>
        /// Classification code to fiscal code, filled by PreencherClassificacaoFical; null until
        /// product lines exist.
        /// </summary>
        private System.Collections.Hashtable hashClassificacaoFiscal = null;
        /// <summary>
        /// Column switches for product and service rows; they start as true and are changed only by
        /// PRODUTOPROXIMO and SERVICOPROXIMO.
        /// </summary>
        bool _imprimirProduto = true;
        bool _imprimirServico = true;
        /// <summary>
        /// Pending descriptions and the amount in words are kept as object and treated as strings;
        /// null means "not computed yet" or "released".
        /// </summary>
        private object _produtoDescricao = null;
        private object _servicoDescricao = null;
        private object _valorTotalExtenso = null;

        /// <summary>
        /// Lazily loaded related records, each filled by the private property of the matching name
        /// the first time it is read.
        /// </summary>
        private PelsaZa.SGE.Entidade.NotaFiscalEntrada _notaFiscal = null;
        private PelsaZa.SGE.Siderurgia.Entidade.Ticket _ticket = null;
        private PelsaZa.SGE.Siderurgia.Entidade.ReplicaDadosFiscaisTicket _replicaDadosFiscaisTicket = null;
        private Pessoa _destinatarioRemetente = null;
        private Endereco _enderecoDestinatarioRemetente = null;
        private ItensNFEProduto _produtos = null;
        private ItensNFEServico _servicos = null;
        private DocumentosPagarNFE _documentosPagar = null;
        private ImpostosNFE _impostos = null;
        private FaixasMaterial _faixasProduto = null;
        private CreditosDebitosComplementaresNFE _creditosDebitosComplementares = null;
        #endregion
    }
}
