/*
 * Supplies the base ControleNotaFiscalEletronica with the values of one incoming fiscal note,
 * loaded by id in the constructor and exposed through overridden properties. Almost every property
 * reads the private NotaFiscal accessor, so a note that was not found makes them throw. Recipient,
 * address, ticket replica, items, social contribution tax and referenced notes are looked up
 * lazily and cached in private fields. Issuer data comes from the note's company, recipient data
 * from the supplier or that company, and transport data from the carrier or from a ticket driver.
 * SalvarChaveAcessoNFe writes the access key back to the stored note.
 */
using System;
using Telos.Server.Persistence;

using PelsaZa.SGE.Entidade;
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.SGE.Siderurgia.Entidade;
using PelsaZa.SGE.ControleSv;
using PelsaZa.OfficeManager.ControleGn;
using PelsaZa.OfficeManager.ControleSv;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
    public class ControleNotaFiscalEletronicaEntrada : ControleNotaFiscalEletronica
    {

        #region Atributos e Propriedades

        /// <summary>
        /// Set only by the constructor, and only when a note with the given id exists; otherwise it
        /// stays null.
        /// </summary>
        private NotaFiscalEntrada _notaFiscal;
        /// <summary>
        /// Every getter that reads the note goes through here, so a missing note surfaces as an
        /// ArgumentNullException on first use rather than at construction.
        /// </summary>
        private NotaFiscalEntrada NotaFiscal
        {
            get {
                if (_notaFiscal == null)
                {
                    throw new ArgumentNullException("Nota Fiscal de Entrada.");
                }

                return _notaFiscal;
            }
        }

        private ReplicaDadosFiscaisTicket _replicaDadosFiscaisTicket;
        /// <summary>
        /// Looks up the ticket replica linked to this incoming note and keeps the first loaded
        /// object. When none exists the field stays null, so the query runs again on every access;
        /// Motorista, TransportadorCPF and TransportadorNomeRazaoSocial all depend on this
        /// returning null in that case.
        /// </summary>
        private ReplicaDadosFiscaisTicket ReplicaTicket
        {
            get {
                if (_replicaDadosFiscaisTicket == null)
                {
                    ReplicasDadosFiscaisTickets replicas = new ReplicasDadosFiscaisTickets(telosPb);
                    replicas.FilterByNFEntrada(NotaFiscal);
                    replicas.LoadSet();
                    if (replicas.HasObjects)
                    {
                        _replicaDadosFiscaisTicket = replicas.CurrentObject;
                    }
                }

                return _replicaDadosFiscaisTicket;
            }
        }
        private Pessoa _destinatarioRemetente;
        /// <summary>
        /// Chooses the party reported as recipient. When TipoNFE is "T" and the supplier has an
        /// incoming print model, the note's own company is used; in every other case, including a
        /// null print model, the supplier's creditor person is used. The choice is cached after the
        /// first read.
        /// </summary>
        private Pessoa DestinarioRemetente
        {
            get {
                if (_destinatarioRemetente == null)
                {
                    if (NotaFiscal.TipoNFE == "T" && NotaFiscal.Fornecedor.ModeloImpressaoNFEntrada != null)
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

        private Endereco _enderecoDestinatarioRemetente;
        /// <summary>
        /// Prefers the supplier address stored on the note. Only when that is null does it fall
        /// back to the chosen recipient's own address, which may be the company's address under the
        /// "T" rule above.
        /// </summary>
        private Endereco EnderecoDestinatarioRemetente
        {
            get {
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

        private ControleItemProdutoNotaFiscalEletronicaEntrada _ctrlItem;
        /// <summary>
        /// Built once and shared; the item controller receives the same note and the base class's
        /// XML document.
        /// </summary>
        protected override ControleItemNotaFiscalEletronica Itens
        {
            get {
                if (_ctrlItem == null)
                {
                    _ctrlItem = new ControleItemProdutoNotaFiscalEletronicaEntrada(telosPb, NotaFiscal, xmlNFe);
                }

                return _ctrlItem;
            }
        }

        private ImpostoNaFonte _contribuicaoSocial;
        /// <summary>
        /// Reads the social contribution tax from the coal configuration of the current company,
        /// not of the note's company. When no configuration exists the result is null and the
        /// lookup repeats on each access.
        /// </summary>
        private ImpostoNaFonte ContribuicaoSocial
        {
            get {
                if (_contribuicaoSocial == null)
                {
                    ConfiguracaoCarvao configuracaoCarvao = new ConfiguracaoCarvao(telosPb);
                    configuracaoCarvao.EmpresaConfigurada = new ControleEmpresa(telosPb).EmpresaCorrente;

                    if (configuracaoCarvao.Exists())
                    {
                        _contribuicaoSocial = configuracaoCarvao.ContribuicaoSocial;
                    }
                }

                return _contribuicaoSocial;                
            }
        }
        private NotasFiscaisEntradaReferencia _notasFiscaisReferenciadas;
        /// <summary>
        /// Cached reference to the note's referenced-notes collection, used by
        /// NotaFiscalReferencia.
        /// </summary>
        private NotasFiscaisEntradaReferencia NotasFiscaisReferenciadas
        {
            get {
                if (_notasFiscaisReferenciadas == null)
                {
                    _notasFiscaisReferenciadas = NotaFiscal.NotasFiscaisReferenciadas;
                }

                return _notasFiscaisReferenciadas;
            }
        }
        protected override decimal BaseCalculoICMS
        {
            get { return NotaFiscal.BaseCalculoICMS; }
        }

        protected override decimal BaseCalculoICMSSubstituiçãoTributaria
        {
            get { return NotaFiscal.BaseSubstituicaoTributaria; }
        }

        /// <summary>
        /// Starts from the note's expenses and adds every complementary entry of type "C". Example:
        /// Despesas 10, entries C 5 and D 3 gives 15; the D entry goes to ValorTotalDesconto
        /// instead.
        /// </summary>
        protected override decimal OutrasDespesasAcessorias
        {
            get 
            {
                decimal despesas = NotaFiscal.Despesas;
                if (NotaFiscal.CreditosDebitosNFE.HasObjects)
                {
                    // The same collection is also walked by ValorTotalDesconto, so it is moved to
                    // its first element before each pass.
                    NotaFiscal.CreditosDebitosNFE.MoveFirst();
                    foreach (CreditoDebitoComplementarNFE creditoDebito in NotaFiscal.CreditosDebitosNFE)
                    {
                        if (creditoDebito.TipoCreditoDebito == "C")
                        {
                            despesas += creditoDebito.Valor;
                        }
                    }
                }

                return despesas;
            }
        }

        protected override string ClienteSUFRAMA
        {
            get { return string.Empty; }
        }

        protected override string CodigoMunicipioGeradorICMS
        {
            // Taken from the company's city, not from the recipient's address.
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Cidade.CodigoIBGE; }
        }

        /// <summary>
        /// True only when the note has both product items and service items; either list empty
        /// gives false.
        /// </summary>
        protected override bool Conjugada
        {
            get {
                if (NotaFiscal.ItensNotaFiscalEntrada.HasObjects && NotaFiscal.NotaFiscalDoItemServico.HasObjects)
                {
                    return true;
                }

                return false;
            }
        }
        
        private ControleNotaFiscalEletronicaDuplicata _duplicata;
        protected override ControleNotaFiscalEletronicaDuplicata Duplicata
        {
            get { return _duplicata; }
        }

        protected override string EmitenteCodigoUF
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.CodigoIBGE; }
        }

        protected override DateTime DataEmissao
        {
            get { return NotaFiscal.DataEmissao; }
        }

        /// <summary>
        /// The note's receipt date is what is reported as the entry/exit date.
        /// </summary>
        protected override DateTime DataEntradaSaida
        {
            get { return NotaFiscal.DataRecebimento; }
        }

        protected override string DescricaoNaturezaOperacao
        {
            get { return NotaFiscal.CFOPNota.Descricao; }
        }

        protected override string DestinatarioBairro
        {
            get { return EnderecoDestinatarioRemetente.Bairro; }
        }

        protected override string DestinatarioCEP
        {
            get { return EnderecoDestinatarioRemetente.CEP; }
        }

        /// <summary>
        /// Tipo "J" fills the CNPJ and Tipo "F" fills the CPF, both from the same CNP field; any
        /// other type leaves both empty.
        /// </summary>
        protected override string DestinatarioCNPJ
        {
            get {
                if (DestinarioRemetente.Tipo == "J")
                {
                    return DestinarioRemetente.CNP;
                }

                return string.Empty;
            }
        }

        protected override string DestinatarioComplemento
        {
            get { return EnderecoDestinatarioRemetente.Complemento; }
        }

        protected override string DestinatarioCPF
        {
            get {
                if (DestinarioRemetente.Tipo == "F")
                {
                    return DestinarioRemetente.CNP;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Obtained through ControleNotaFiscal for this note, with every space removed, e.g. "12
        /// 345" becomes "12345".
        /// </summary>
        protected override string DestinatarioInscricaoEstadual
        {
            get {
                ControleNotaFiscal ctrl = new ControleNotaFiscal(telosPb);
                return ctrl.ObterInscricaoEstadual(NotaFiscal).Replace(" ", string.Empty);
            }
        }

        protected override string DestinatarioLogradouro
        {
            get { return EnderecoDestinatarioRemetente.Logradouro; }
        }

        protected override string DestinatarioMunicipioCodigoIBGE
        {
            get { return EnderecoDestinatarioRemetente.Cidade.CodigoIBGE; }
        }

        /// <summary>
        /// A city whose IBGE code is "9999999" is reported with the name "Exterior" instead of its
        /// stored name.
        /// </summary>
        protected override string DestinatarioMunicipioNome
        {
            get {
                if (EnderecoDestinatarioRemetente.Cidade.CodigoIBGE != "9999999")
                {
                    return EnderecoDestinatarioRemetente.Cidade.Nome;
                }
                else
                {
                    return "Exterior";
                }
            }
        }

        /// <summary>
        /// Falls back to Nome only when RazaoSocial is exactly the empty string.
        /// </summary>
        protected override string DestinatarioNomeRazaoSocial
        {
            get {
                string razaoSocial = DestinarioRemetente.RazaoSocial;
                if (razaoSocial == string.Empty)
                {
                    razaoSocial = DestinarioRemetente.Nome;
                }

                return razaoSocial;
            }
        }

        protected override string DestinatarioNumero
        {
            get { return EnderecoDestinatarioRemetente.Numero.ToString(); }
        }

        protected override string DestinatarioPaisCodigoBACEN
        {
            get { return EnderecoDestinatarioRemetente.PaisEndereco.CodigoBACEN; }
        }

        protected override string DestinatarioPaisNome
        {
            get { return EnderecoDestinatarioRemetente.PaisEndereco.Nome; }
        }

        /// <summary>
        /// Uses only the first phone of the recipient; with no phones the result is empty. A DDD of
        /// 0 or with more than two digits, or a cleaned number longer than eight characters,
        /// throws. Example: DDD 31 and a number that cleans to "33334444" yields "3133334444".
        /// </summary>
        protected override string DestinatarioTelefone
        {
            get {
                string telefone = string.Empty;
                foreach (Telefone t in DestinarioRemetente.TelefonesPessoa)
                {
                    if (t.DDD == 0 || t.DDD.ToString().Length > 2) { throw new Exception(); }

                    string num = ManipuladorString.RetornaTextoSemFormatacao(t.Numero);
                    num = num.Replace(" ", string.Empty);

                    if (num.Length > 8) { throw new Exception(); }

                    telefone = t.DDD.ToString() + num;

                    break;
                }

                return telefone;
            }
        }

        /// <summary>
        /// A state whose IBGE code is "99" is reported with the abbreviation "EX"; any other state
        /// gives its own abbreviation.
        /// </summary>
        protected override string DestinatarioUF
        {
            get
            {
                if (EnderecoDestinatarioRemetente.EstadoEndereco.CodigoIBGE != "99")
                {
                    return EnderecoDestinatarioRemetente.EstadoEndereco.Sigla;
                }
                else
                {
                    return "EX";
                }
            }
        }

        protected override string EmbarqueLocal
        {
            get { return string.Empty; }
        }

        protected override string EmbarqueUF
        {
            get { return string.Empty; }
        }

        protected override string EmitenteBairro
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Bairro; }
        }

        protected override string EmitenteCEP
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.CEP; }
        }

        protected override string EmitenteCNAE
        {
            get { return NotaFiscal.EmpresaNota.CNAE; }
        }

        protected override string EmitenteCNPJ
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.CNP; }
        }

        protected override string EmitenteComplemento
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Complemento; }
        }

        protected override string EmitenteInscricaoEstadual
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.InscrEstadual; }
        }

        /// <summary>
        /// Looks up the substitute-taxpayer registration for the pair of note company and recipient
        /// address state; with no matching record the result is empty.
        /// </summary>
        protected override string EmitenteInscricaoEstadualSubstitutoTributario
        {
            get {
                InfSubstTributaria infSubstTributaria = new InfSubstTributaria(telosPb);
                infSubstTributaria.EmpresaSubstituicao = NotaFiscal.EmpresaNota;
                infSubstTributaria.EstadoDestino = EnderecoDestinatarioRemetente.EstadoEndereco;

                if (infSubstTributaria.Exists())
                {
                    return infSubstTributaria.InscEstSubstTrib;
                }

                return string.Empty;
            }
        }

        protected override string EmitenteInscricaoMunicipal
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.InscrMunicipal; }
        }

        protected override string EmitenteLogradouro
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Logradouro; }
        }

        protected override string EmitenteMunicipioNome
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Cidade.Nome; }
        }

        protected override string EmitenteNumero
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Numero.ToString(); }
        }

        protected override string EmitentePaisCodigoBACEN
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.PaisEndereco.CodigoBACEN; }
        }

        protected override string EmitentePaisNome
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.PaisEndereco.Nome; }
        }

        /// <summary>
        /// Same rules as DestinatarioTelefone, applied to the first phone of the note's company.
        /// </summary>
        protected override string EmitenteTelefone
        {
            get {
                string telefone = string.Empty;
                foreach (Telefone t in NotaFiscal.EmpresaNota.Pessoa.TelefonesPessoa)
                {
                    if (t.DDD == 0 || t.DDD.ToString().Length > 2) { throw new Exception(); }

                    string num = ManipuladorString.RetornaTextoSemFormatacao(t.Numero);
                    num = num.Replace(" ", string.Empty);

                    if (num.Length > 8) { throw new Exception(); }

                    telefone = t.DDD.ToString() + num;

                    break;
                }

                return telefone;
            }
        }

        protected override string EmitenteUF
        {
            get { return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.Sigla; }
        }

        /// <summary>
        /// No separate delivery address is reported: the flag is false and every delivery field is
        /// empty.
        /// </summary>
        protected override string EnderecoBairro
        {
            get { return string.Empty; }
        }

        protected override string EnderecoComplemento
        {
            get { return string.Empty; }
        }

        protected override bool EnderecoEntregaDiferenteEnderecoDestinatario
        {
            get { return false; }
        }

        protected override string EnderecoLogradouro
        {
            get { return string.Empty; }
        }

        protected override string EnderecoMunicipioCodigoIBGE
        {
            get { return string.Empty; }
        }

        protected override string EnderecoMunicipioNome
        {
            get { return string.Empty; }
        }

        protected override string EnderecoNumero
        {
            get { return string.Empty; }
        }

        protected override string EnderecoUF
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Taken from the operation type of the note, converted to its string form.
        /// </summary>
        protected override string FinalidadeEmissao
        {
            get { return NotaFiscal.TipoOperacaoNota.FinalidadeEmissao.ToString(); }
        }

        /// <summary>
        /// Set from the constructor's integer argument, so 1 is stored as "1".
        /// </summary>
        private string _formaEmissao;
        protected override string FormaEmissao
        {
            get { return _formaEmissao; }
            set { _formaEmissao = value; }
        }

        /// <summary>
        /// An operation type with ContasPagar "N" gives "2". Otherwise the days of all installments
        /// of the note's payment condition are summed: a total of 0, including a condition with no
        /// installments, gives "0", and any other total gives "1". Example: installments of 0 and
        /// 30 days sum to 30 and give "1".
        /// </summary>
        protected override string FormaPagamento
        {
            get { 
                if(NotaFiscal.TipoOperacaoNota.ContasPagar == "N")
                {
                    return "2";
                }
                else
                {
                    ParcelasCondicaoPagamento parcelasCondicaoPagamento = new ParcelasCondicaoPagamento(telosPb);
                    parcelasCondicaoPagamento.FilterByCondicaoPgto(NotaFiscal.CondicaoPagamentoNota);
                    parcelasCondicaoPagamento.LoadSet();

                    int numPrazo = 0;
                    foreach(ParcelaCondicaoPagamento p in parcelasCondicaoPagamento)
                    {
                        numPrazo += p.NumeroDias;
                    }
                    
                    if( numPrazo == 0 )
                    {
                        return "0";
                    }
                    else
                    {
                        return "1"; 
                    }
                }
            }
        }

        /// <summary>
        /// Read from the notes configuration of the current company on each access.
        /// </summary>
        protected override string FormatoImpressaoDANFE
        {
            get
            {
                ControleConfiguracaoNotasFiscais controleConfiguracaoNotasFiscais = new ControleConfiguracaoNotasFiscais(telosPb);
                return controleConfiguracaoNotasFiscais.ConfiguracaoNotasFiscaisEmpresaCorrente.FormatoImpressaoDANFE.ToString();
            }
        }

        /// <summary>
        /// Read from the internal parameter named "IdentificacaoAmbiente" for the note's company
        /// code; a company without that parameter makes this throw NotImplementedException.
        /// </summary>
        protected override string IdentificacaoAmbiente
        {
            get {
                ParametroInterno parametroInterno = new ParametroInterno(telosPb);
                parametroInterno.FiltroEmpresa = NotaFiscal.EmpresaNota.Codigo;
                parametroInterno.NomeParametro = "IdentificacaoAmbiente";
                if (!parametroInterno.Exists())
                {
                    throw new NotImplementedException("Parâmetro Identificação Ambiente não Implementado.");
                }
                return parametroInterno.Valor;
            }
        }

        protected override string InformacoesAdicionaisContribuinte
        {
            // Only Environment.NewLine sequences are replaced with a space; other line-break forms
            // stay as they are.
            get { return NotaFiscal.Observacao.Replace(System.Environment.NewLine, " ");  }
        }

        protected override string Modelo {
            get { return "55"; }
        }

        /// <summary>
        /// True only when a ticket replica exists and it carries a driver; this takes precedence
        /// over the carrier in TransportadorCPF and TransportadorNomeRazaoSocial.
        /// </summary>
        protected override bool Motorista
        {
            get { return ReplicaTicket != null && ReplicaTicket.Motorista != null; }
        }

        protected override string EmitenteNomeFantasia {
            get { return NotaFiscal.EmpresaNota.Pessoa.Nome; }
        }

        protected override string EmitenteRazaoSocial {
            get { return NotaFiscal.EmpresaNota.Pessoa.RazaoSocial; }
        }

        private ControleNotaFiscalEletronicaReferencia _notaFiscalReferencia;
        /// <summary>
        /// Built only when the note has referenced notes; otherwise it returns null and the check
        /// is repeated on the next access.
        /// </summary>
        protected override ControleNotaFiscalEletronicaReferencia NotaFiscalReferencia
        {
            get {
                if (_notaFiscalReferencia == null &&
                    NotasFiscaisReferenciadas.HasObjects)
                {
                    _notaFiscalReferencia = new ControleNotaFiscalEletronicaReferenciaEntrada(telosPb, NotasFiscaisReferenciadas);
                }

                return _notaFiscalReferencia;
            }
        }

        protected override int Numero {
            get { return NotaFiscal.Numero; }
        }

        /// <summary>
        /// True when any tax on the note has the same AutoId as the configured social contribution
        /// tax; false when none is configured or none matches.
        /// </summary>
        protected override bool RetencaoPrevidenciaSocial
        {
            get {
                if (ContribuicaoSocial != null)
                {                 
                    foreach (ImpostoNFE impostoNfe in NotaFiscal.ImpostoDaNFE)
                    {
                        if (impostoNfe.ImpostoNota.AutoId == ContribuicaoSocial.AutoId)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Base amount of the first note tax matching the social contribution tax, or 0 when there
        /// is no match or no configuration.
        /// </summary>
        protected override decimal RetencaoPrevidenciaSocialBaseCalculo
        {
            get {
                if (ContribuicaoSocial != null)
                {
                    foreach (ImpostoNFE impostoNfe in NotaFiscal.ImpostoDaNFE)
                    {
                        if (impostoNfe.ImpostoNota.AutoId == ContribuicaoSocial.AutoId)
                        {
                            return impostoNfe.ValorBaseCalculo;
                        }
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Amount of the first matching social contribution tax on the note, or 0 under the same
        /// conditions as the base amount.
        /// </summary>
        protected override decimal RetencaoPrevidenciaSocialValor
        {
            get {
                if (ContribuicaoSocial != null)
                {
                    foreach (ImpostoNFE impostoNfe in NotaFiscal.ImpostoDaNFE)
                    {
                        if (impostoNfe.ImpostoNota.AutoId == ContribuicaoSocial.AutoId)
                        {
                            return impostoNfe.Valor;
                        }
                    }
                }

                return 0;
            }
        }

        protected override string Serie {
            get { return NotaFiscal.Serie; }
        }

        protected override string Tipo {
            get { return "0"; }
        }

        /// <summary>
        /// Every Transportador* getter below checks this first, so a note without a carrier yields
        /// empty strings instead of dereferencing a null carrier.
        /// </summary>
        protected override bool Transportador
        {
            get { return NotaFiscal.TransportadorNota != null; }
        }

        protected override string TransportadorBairro
        {
            get {
                string bairro = string.Empty;
                if (Transportador)
                {
                    bairro = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Bairro;
                }

                return bairro;
            }
        }

        /// <summary>
        /// Depends only on the carrier, never on the ticket driver, so a CNPJ can be reported
        /// alongside a driver's name.
        /// </summary>
        protected override string TransportadorCNPJ
        {
            get {
                string cnpj = string.Empty;
                if ( Transportador && NotaFiscal.TransportadorNota.PessoaCredor.Tipo == "J" )
                {
                    cnpj = NotaFiscal.TransportadorNota.PessoaCredor.CNP;
                }

                return cnpj;
            }
        }

        protected override string TransportadorComplemento
        {
            get {
                string complemento = string.Empty;
                if (Transportador)
                {
                    complemento = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Complemento;
                }

                return complemento;
            }
        }

        /// <summary>
        /// A ticket driver wins: its CNP is used when its person is Tipo "F", and when it is not,
        /// the result is empty without consulting the carrier. Only without a driver does a Tipo
        /// "F" carrier supply the CPF.
        /// </summary>
        protected override string TransportadorCPF
        {
            get {
                string cpf = string.Empty;
                if (Motorista)
                {
                    if(ReplicaTicket.Motorista.PessoaMotorista.Tipo == "F")
                    {
                        cpf = ReplicaTicket.Motorista.PessoaMotorista.CNP;
                    }
                }
                else if ( Transportador && NotaFiscal.TransportadorNota.PessoaCredor.Tipo == "F" )
                {
                    cpf = NotaFiscal.TransportadorNota.PessoaCredor.CNP;
                }

                return cpf;
            }
        }

        protected override string TransportadorInscricaoEstadual
        {
            get {
                string inscricaoEstadual = string.Empty;
                if (Transportador)
                {
                    inscricaoEstadual = NotaFiscal.TransportadorNota.PessoaCredor.InscrEstadual;
                }

                return inscricaoEstadual;
            }
        }

        protected override string TransportadorLogradouro
        {
            get {
                string logradouro = string.Empty;
                if (Transportador)
                {
                    logradouro = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Logradouro;
                }

                return logradouro;
            }
        }

        protected override string TransportadorMunicipioNome
        {
            get {
                string municipioNome = string.Empty;
                if (Transportador)
                {
                    municipioNome = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Cidade.Nome;
                }

                return municipioNome;
            }
        }

        /// <summary>
        /// With a driver, its RazaoSocial or else its Nome is used. Without one, the carrier name
        /// typed on the note comes first, then the carrier's RazaoSocial, then its Nome, each tried
        /// only when the previous one is an empty string.
        /// </summary>
        protected override string TransportadorNomeRazaoSocial
        {
            get {
                string nomeRazaoSocial = string.Empty;
                if (Motorista)
                {
                    nomeRazaoSocial = ReplicaTicket.Motorista.PessoaMotorista.RazaoSocial;
                    if (nomeRazaoSocial == string.Empty)
                    {
                        nomeRazaoSocial = ReplicaTicket.Motorista.PessoaMotorista.Nome;
                    }
                }
                else if (Transportador)
                {
                    nomeRazaoSocial = NotaFiscal.TransportadorNome;
                    if (nomeRazaoSocial == string.Empty)
                    {
                        nomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.RazaoSocial;
                        if (nomeRazaoSocial == string.Empty)
                        {
                            nomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.Nome;
                        }
                    }
                }

                return nomeRazaoSocial;
            }
        }

        protected override string TransportadorNumero
        {
            get {
                string numero = string.Empty;
                if (Transportador)
                {
                    numero = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Numero.ToString();
                }

                return numero;
            }
        }

        protected override string TransportadorUF
        {
            get {
                string uf = string.Empty;
                if (Transportador)
                {
                    uf = NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.EstadoEndereco.Sigla;
                }

                return uf;
            }
        }

        /// <summary>
        /// Responsible party "D" maps to "1"; every other value, including empty, maps to "0".
        /// </summary>
        protected override string TransporteModalidadeFrete
        {
            get {
                if (NotaFiscal.ResponsavelFrete == "D")
                {
                    return "1";
                }

                return "0";
            }
        }

        /// <summary>
        /// The note's plate passes through the base class's FormatarPlaca before it is reported.
        /// </summary>
        protected override string TransporteVeiculoPlaca
        {
            get {
                return FormatarPlaca(NotaFiscal.PlacaTransportador);
            }
        }

        protected override string TransporteVeiculoUF
        {
            get { return NotaFiscal.UFPlacaTransportador; }
        }

        protected override string TransporteVolumeEspecie
        {
            get { return NotaFiscal.Especie; }
        }

        protected override string TransporteVolumeMarca
        {
            get { return NotaFiscal.Marca; }
        }

        protected override string TransporteVolumeNumeracao
        {
            get { return NotaFiscal.NumeroVolumes; }
        }

        /// <summary>
        /// Weights of zero or less give an empty string. Otherwise the value has three decimals and
        /// group separators from the current culture, e.g. 12345.5 gives "12,345.500" under a
        /// culture with comma grouping and a dot decimal separator.
        /// </summary>
        protected override string TransporteVolumePesoBruto
        {
            get {
                if (NotaFiscal.PesoBruto > 0)
                {
                    return NotaFiscal.PesoBruto.ToString("#,###0.000");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        protected override string TransporteVolumePesoLiquido
        {
            get {
                if (NotaFiscal.PesoLiquido > 0)
                {
                    return NotaFiscal.PesoLiquido.ToString("#,###0.000");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        protected override string TransporteVolumeQuantidade
        {
            get { return NotaFiscal.QuantidadeVolumes.ToString(); }
        }

        protected override decimal ValorCOFINS
        {
            get { return NotaFiscal.ValorCofins; }
        }

        protected override decimal ValorPIS
        {
            get { return NotaFiscal.ValorPIS; }
        }

        protected override decimal ValorTotal
        {
            get { return NotaFiscal.ValorTotal; }
        }

        /// <summary>
        /// Starts from the note's discount and adds every complementary entry of type "D". Example:
        /// Desconto 4, entries D 3 and C 5 gives 7.
        /// </summary>
        protected override decimal ValorTotalDesconto
        {
            get {
                decimal valorTotalDesconto = NotaFiscal.Desconto;
                if (NotaFiscal.CreditosDebitosNFE.HasObjects)
                {
                    NotaFiscal.CreditosDebitosNFE.MoveFirst();
                    foreach (CreditoDebitoComplementarNFE creditoDebito in NotaFiscal.CreditosDebitosNFE)
                    {
                        if (creditoDebito.TipoCreditoDebito == "D")
                        {
                            valorTotalDesconto += creditoDebito.Valor;
                        }
                    }
                }

                return valorTotalDesconto;
            }
        }

        protected override decimal ValorTotalFrete
        {
            get { return NotaFiscal.ValorFrete; }
        }

        protected override decimal ValorTotalICMS
        {
            get { return NotaFiscal.ValorICMS; }
        }

        protected override decimal ValorTotalICMSSubstituicaoTributaria
        {
            get { return NotaFiscal.ValorSubstituicaoTributaria; }
        }

        protected override decimal ValorTotalImpostoImportação
        {
            get { return 0; }
        }

        protected override decimal ValorTotalIPI
        {
            get { return NotaFiscal.ValorIPI; }
        }

        /// <summary>
        /// Summed from the product items' totals rather than read from a note-level field; with no
        /// product items it is 0.
        /// </summary>
        protected override decimal ValorTotalProdutos
        {
            get {
                decimal valorProdutos = 0;
                foreach (ItemNFEProduto item in NotaFiscal.ItensNotaFiscalEntrada)
                {
                    valorProdutos += item.ValorTotal;
                }

                return valorProdutos; 
            }
        }

        protected override decimal ValorTotalSeguro
        {
            get { return NotaFiscal.ValorSeguro; }
        }

        /// <summary>
        /// Sum of the service items' totals, or 0 when the note has none.
        /// </summary>
        protected override decimal ValorTotalServicos
        {
            get {
                decimal valorServicos = 0;
                foreach (ItemNFEServico item in NotaFiscal.NotaFiscalDoItemServico)
                {
                    valorServicos += item.ValorTotal;
                }

                return valorServicos;
            }
        }

        /// <summary>
        /// Loads the global parameter on every access and returns its base version.
        /// </summary>
        protected override string VersaoProcessoEmissao
        {
            get {
                ParametroGlobal parametroGlobal = new ParametroGlobal(telosPb);
                parametroGlobal.Load();
                return parametroGlobal.VersaoBase;
            }
        }
        #endregion

        /// <summary>
        /// Looks up the incoming note by AutoID and keeps it only if it exists. A missing id still
        /// constructs the object, but later property reads throw through NotaFiscal.
        /// </summary>
        public ControleNotaFiscalEletronicaEntrada(TelosPersistenceBroker tpb, int idNotaFiscalEntrada, int formaEmissao) : base(tpb)
        {
            NotaFiscalEntrada nfEntrada = new NotaFiscalEntrada(telosPb);
            nfEntrada.AutoID = idNotaFiscalEntrada;
            if (nfEntrada.Exists())
            {
                _notaFiscal= nfEntrada;
            }

            FormaEmissao = formaEmissao.ToString();
        }

        /// <summary>
        /// Loads a separate instance of the same note by AutoID, edits it and stores the access
        /// key. The cached _notaFiscal object is not the one edited, so it does not receive the new
        /// key.
        /// </summary>
        protected override void SalvarChaveAcessoNFe(string chave)
        {
            NotaFiscalEntrada nfEntrada = new NotaFiscalEntrada(telosPb);
            nfEntrada.AutoID = NotaFiscal.AutoID;
            nfEntrada.Load();
            nfEntrada.Edit();
            nfEntrada.ChaveAcessoNFe = chave;
            nfEntrada.Update();
        }
    }
}
