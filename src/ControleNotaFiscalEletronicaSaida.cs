/*
 * Supplies the data for an outgoing electronic note by overriding the base control's properties
 * with values read from a NotaFiscalSaida loaded by id in the constructor. Most getters follow
 * chains from that note to its issuing company, its recipient, its delivery address or its
 * carrier. The recipient, the linked receivable documents, the referenced notes and the item,
 * duplicate and reference controls are loaded on first use and cached in fields. Other values are
 * queried on every read from parameters, payment-condition installments, substitution
 * registrations and configuration. SalvarChaveAcessoNFe writes the generated access key back to
 * the note's record.
 */
using System;
using PelsaZa.SGE.Entidade;
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.OfficeManager.ControleGn;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	public class ControleNotaFiscalEletronicaSaida : ControleNotaFiscalEletronica
	{
		#region Members

		private NotaFiscalSaida _notaFiscal;
		/// <summary>
		/// Filled once by DestinarioRemetente and reused afterwards.
		/// </summary>
		private Pessoa _destinatarioRemetente;
		/// <summary>
		/// Filled once by Duplicatas; stays set even when the loaded set is empty.
		/// </summary>
		private DocumentosRecebidos _duplicatas;
		private NotasFiscaisSaidaReferencia _notasFiscaisReferenciadas;
		/// <summary>
		/// Built lazily by Itens; the same instance is returned on every later read.
		/// </summary>
		private ControleItemProdutoNotaFiscalEletronicaSaida _ctrlItem;
		private ControleNotaFiscalEletronicaDuplicata _duplicata;
		/// <summary>
		/// Holds the constructor's integer as text, so 1 becomes "1".
		/// </summary>
		private string _formaEmissao;
		/// <summary>
		/// Built lazily by NotaFiscalReferencia over the cached referenced-note set.
		/// </summary>
		private ControleNotaFiscalEletronicaReferencia _notaFiscalReferencia;

		#endregion

		#region Constructors

		public ControleNotaFiscalEletronicaSaida(TelosPersistenceBroker tpb, int idNotaFiscalSaida, int formaEmissao)
			: base(tpb)
		{
			//Inicializa o controle
			_notaFiscal = null;

			_destinatarioRemetente = null;
			_duplicatas = null;
			_notasFiscaisReferenciadas = null;
			_ctrlItem = null;
			_duplicata = null;
			_formaEmissao = null;
			_notaFiscalReferencia = null;

			//Carrega a Nota Fiscal
			NotaFiscalSaida notaFiscal = new NotaFiscalSaida(telosPb);

			// When no record matches the id, _notaFiscal stays null, so the failure surfaces as
			// the ArgumentNullException in NotaFiscal on first use rather than here.
			notaFiscal.AutoId = idNotaFiscalSaida;
			if (notaFiscal.Exists())
			{
				_notaFiscal = notaFiscal;
			}

			//Carrega a forma de emissão
			FormaEmissao = formaEmissao.ToString();
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Nota Fiscal
		/// </summary>
		private NotaFiscalSaida NotaFiscal
		{
			get
			{
				// Every getter that reaches the note goes through this check, so a missing note
				// fails on the first property read.
				if (_notaFiscal == null)
				{
					throw new ArgumentNullException("Nota Fiscal de Saída.");
				}

				return _notaFiscal;
			}
		}

		/// <summary>
		/// Destinatario
		/// </summary>
		private Pessoa DestinarioRemetente
		{
			get
			{
				if (_destinatarioRemetente == null)
				{
					// The recipient is chosen in priority order: client, then supplier, then NFE
					// supplier, then destination company. The first non-null one wins and is
					// cached, so later reads never re-check the note.
					if (NotaFiscal.ClienteNota != null)
					{
						_destinatarioRemetente = NotaFiscal.ClienteNota.PessoaCliente;
					}
					else if (NotaFiscal.Fornecedor != null)
					{
						_destinatarioRemetente = NotaFiscal.Fornecedor.PessoaCredor;
					}
					else if (NotaFiscal.FornecedorNFE != null)
					{
						_destinatarioRemetente = NotaFiscal.FornecedorNFE.PessoaCredor; ;
					}
					else
					{
						_destinatarioRemetente = NotaFiscal.EmpresaDestino.Pessoa;
					}
				}

				return _destinatarioRemetente;
			}
		}

		/// <summary>
		/// Duplicatas
		/// </summary>
		private DocumentosRecebidos Duplicatas
		{
			get
			{
				if (_duplicatas == null)
				{
					// The filter selects link rows whose origin is this note.
					DocumentosReceberNFS filtroDocumentoReceberNFS = new DocumentosReceberNFS(telosPb);

					filtroDocumentoReceberNFS.FilterByNFSOrigem(NotaFiscal);

					DocumentosRecebidos documentos = new DocumentosRecebidos(telosPb);

					// The filter is inner-joined on AutoId against DocReceber, so only receivable
					// documents that have a link row to this note are loaded.
					documentos.TelosFilterBy((short)0,
						string.Empty,
						(short)0, DocumentosReceber.AutoId_Name,
						string.Empty,
						TELOS_JOIN_TYPE.INNER_JOIN,
						filtroDocumentoReceberNFS, DocumentoReceberNFS.DocReceber_Name,
						(short)0);
					documentos.LoadSet();

					_duplicatas = documentos;
				}

				return _duplicatas;
			}
		}

		/// <summary>
		/// Nota Fiscal Referenciada
		/// </summary>
		private NotasFiscaisSaidaReferencia NotasFiscaisReferenciadas
		{
			get
			{
				if (_notasFiscaisReferenciadas == null)
				{
					// Reads the note's referenced-note set once; NotaFiscalReferencia and its
					// cursor share this same object.
					_notasFiscaisReferenciadas = NotaFiscal.NotasFiscaisReferenciadas;
				}

				return _notasFiscaisReferenciadas;
			}
		}

		#endregion

		#region Representation

		/// <summary>
		/// Controles de Items
		/// </summary>
		protected override ControleItemNotaFiscalEletronica Itens
		{
			get
			{
				if (_ctrlItem == null)
				{
					// The item control receives both the note and the base class's xmlNFe.
					_ctrlItem = new ControleItemProdutoNotaFiscalEletronicaSaida(telosPb, NotaFiscal, xmlNFe);
				}

				return _ctrlItem;
			}
		}

		/// <summary>
		/// BC ICMS
		/// </summary>
		protected override decimal BaseCalculoICMS
		{
			get
			{
				decimal total = Decimal.Zero;
				// Only product items are summed; service items in NotaFiscalDoItemServico are not
				// counted. For example, bases of 100.00 and 50.50 give 150.50.
				foreach (ItemNFSProduto itemProduto in NotaFiscal.NotaFiscalDoItem)
				{
					total += itemProduto.BaseCalculoICMS;
				}

				return total;
			}
		}

		/// <summary>
		/// BC ICMS ST
		/// </summary>
		protected override decimal BaseCalculoICMSSubstituiçãoTributaria
		{
			get
			{
				// Taken directly from the note's header rather than summed per item like
				// BaseCalculoICMS.
				return this.NotaFiscal.BaseCalculoSubstituicao;
			}
		}

		/// <summary>
		/// Outras Despesas Acessorias
		/// </summary>
		protected override decimal OutrasDespesasAcessorias
		{
			get
			{
				return this.NotaFiscal.Despesas;
			}
		}

		/// <summary>
		/// SUFRAMA
		/// </summary>
		protected override string ClienteSUFRAMA
		{
			get
			{
				// Empty when the recipient came from a supplier or the destination company rather
				// than a client.
				if (NotaFiscal.ClienteNota != null)
				{
					return NotaFiscal.ClienteNota.CodigoSuframa;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Código Município Gerador ICMS (12.46)
		/// </summary>
		protected override string CodigoMunicipioGeradorICMS
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Cidade.CodigoIBGE;
			}
		}

		/// <summary>
		/// Conjugada
		/// </summary>
		protected override bool Conjugada
		{
			get
			{
				//Se existem produtos e serviços na mesma nota, retorna verdadeiro
				if (NotaFiscal.NotaFiscalDoItem.HasObjects && NotaFiscal.NotaFiscalDoItemServico.HasObjects)
				{
					return true;
				}

				//Caso contrário retorna Falso.
				return false;
			}
		}

		/// <summary>
		/// Duplicata
		/// </summary>
		protected override ControleNotaFiscalEletronicaDuplicata Duplicata
		{
			get
			{
				// Returns null when no linked receivable documents exist, so callers must handle a
				// missing duplicate control.
				if ((_duplicata == null) && (Duplicatas.HasObjects))
				{
					_duplicata = new ControleNotaFiscalEletronicaDuplicataSaida(telosPb, this.Duplicatas);
				}

				return _duplicata;
			}
		}

		/// <summary>
		/// Código UF do Emitente
		/// </summary>
		protected override string EmitenteCodigoUF
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.CodigoIBGE;
			}
		}

		/// <summary>
		/// Data de Emissão
		/// </summary>
		protected override DateTime DataEmissao
		{
			get
			{
				return NotaFiscal.DataEmissao;
			}
		}

		/// <summary>
		/// DataEntradaSaída
		/// </summary>
		protected override DateTime DataEntradaSaida
		{
			get
			{
				return NotaFiscal.DataSaida;
			}
		}

		/// <summary>
		/// Descrição Natureza Operação
		/// </summary>
		protected override string DescricaoNaturezaOperacao
		{
			get
			{
				return NotaFiscal.CfopNota.Descricao;
			}
		}

		/// <summary>
		/// Bairro
		/// </summary>
		protected override string DestinatarioBairro
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.Bairro;
			}
		}

		/// <summary>
		/// CEP
		/// </summary>
		protected override string DestinatarioCEP
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.CEP;
			}
		}

		/// <summary>
		/// CNPJ
		/// </summary>
		protected override string DestinatarioCNPJ
		{
			get
			{
				// CNP goes here only for Tipo "J" and to DestinatarioCPF only for "F", so at most
				// one of the two is filled; any other Tipo leaves both empty.
				if (DestinarioRemetente.Tipo == "J")
				{
					return DestinarioRemetente.CNP;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Complemento
		/// </summary>
		protected override string DestinatarioComplemento
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.Complemento;
			}
		}

		/// <summary>
		/// CPF
		/// </summary>
		protected override string DestinatarioCPF
		{
			get
			{
				if (DestinarioRemetente.Tipo == "F")
				{
					return DestinarioRemetente.CNP;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Inscrição Estadual
		/// </summary>
		protected override string DestinatarioInscricaoEstadual
		{
			get
			{
				return DestinarioRemetente.InscrEstadual;
			}
		}

		/// <summary>
		/// Logradouro
		/// </summary>
		protected override string DestinatarioLogradouro
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.Logradouro;
			}
		}

		/// <summary>
		/// Código Município
		/// </summary>
		protected override string DestinatarioMunicipioCodigoIBGE
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.Cidade.CodigoIBGE;
			}
		}

		/// <summary>
		/// Nome Município
		/// </summary>
		protected override string DestinatarioMunicipioNome
		{
			get
			{
				// A city whose IBGE code is "9999999" yields the literal "Exterior" instead of its
				// stored name.
				if (DestinarioRemetente.EnderecoPessoa.Cidade.CodigoIBGE != "9999999")
				{
					return DestinarioRemetente.EnderecoPessoa.Cidade.Nome;
				}
				else
				{
					return "Exterior";
				}
			}
		}

		/// <summary>
		/// Nome/Razão Social
		/// </summary>
		protected override string DestinatarioNomeRazaoSocial
		{
			get
			{
				string nomeRazaoSocial = DestinarioRemetente.RazaoSocial;
				// The fallback to Nome applies only when RazaoSocial equals the empty string
				// exactly.
				if (nomeRazaoSocial == string.Empty)
				{
					nomeRazaoSocial = DestinarioRemetente.Nome;
				}

				return nomeRazaoSocial;
			}
		}

		/// <summary>
		/// Número do Endereço
		/// </summary>
		protected override string DestinatarioNumero
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.Numero.ToString();
			}
		}

		/// <summary>
		/// Código do Pais
		/// </summary>
		protected override string DestinatarioPaisCodigoBACEN
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.PaisEndereco.CodigoBACEN;
			}
		}

		/// <summary>
		/// Nome do Pais
		/// </summary>
		protected override string DestinatarioPaisNome
		{
			get
			{
				return DestinarioRemetente.EnderecoPessoa.PaisEndereco.Nome;
			}
		}

		/// <summary>
		/// Telefone
		/// </summary>
		protected override string DestinatarioTelefone
		{
			get
			{
				string telefone = string.Empty;
				// Only the first phone is used because of the break below. An empty list returns
				// the empty string.
				foreach (Telefone telefoneDestinatario in DestinarioRemetente.TelefonesPessoa)
				{
					// A DDD of zero or longer than two digits throws a plain Exception, as does a
					// cleaned number longer than 8 characters.
					if ((telefoneDestinatario.DDD == 0) || (telefoneDestinatario.DDD.ToString().Length > 2))
					{
						throw new Exception();
					}

					string numeroTelefone = ManipuladorString.RetornaTextoSemFormatacao(telefoneDestinatario.Numero);
					numeroTelefone = numeroTelefone.Replace(" ", string.Empty);

					if (numeroTelefone.Length > 8)
					{
						throw new Exception();
					}

					// For example, DDD 11 with cleaned number "33334444" gives "1133334444".
					telefone = telefoneDestinatario.DDD.ToString() + numeroTelefone;
					break;
				}

				return telefone;
			}
		}

		/// <summary>
		/// UF
		/// </summary>
		protected override string DestinatarioUF
		{
			get
			{
				// A state whose IBGE code is "99" is reported as "EX" instead of its abbreviation.
				if (DestinarioRemetente.EnderecoPessoa.EstadoEndereco.CodigoIBGE != "99")
				{
					return DestinarioRemetente.EnderecoPessoa.EstadoEndereco.Sigla;
				}

				return "EX";
			}
		}

		/// <summary>
		/// Local Embarque Exportação
		/// </summary>
		protected override string EmbarqueLocal
		{
			get
			{
				return NotaFiscal.EmbarqueLocal;
			}
		}

		/// <summary>
		/// UF Embarque Exportação
		/// </summary>
		protected override string EmbarqueUF
		{
			get
			{
				// Dereferences EmbarqueUF without a check, so it fails when the note has no
				// embarkation state.
				return NotaFiscal.EmbarqueUF.Sigla;
			}
		}

		/// <summary>
		/// Bairro
		/// </summary>
		protected override string EmitenteBairro
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Bairro;
			}
		}

		/// <summary>
		/// CEP
		/// </summary>
		protected override string EmitenteCEP
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.CEP;
			}
		}

		/// <summary>
		/// CNAE
		/// </summary>
		protected override string EmitenteCNAE
		{
			get
			{
				return NotaFiscal.EmpresaNota.CNAE;
			}
		}

		/// <summary>
		/// CNPJ
		/// </summary>
		protected override string EmitenteCNPJ
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.CNP;
			}
		}

		/// <summary>
		/// Complemento
		/// </summary>
		protected override string EmitenteComplemento
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Complemento;
			}
		}

		/// <summary>
		/// Inscrição Estadual
		/// </summary>
		protected override string EmitenteInscricaoEstadual
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.InscrEstadual;
			}
		}

		/// <summary>
		/// Inscrição Estadual - Substituto Tributario
		/// </summary>
		protected override string EmitenteInscricaoEstadualSubstitutoTributario
		{
			get
			{
				// The substitution registration is looked up by issuing company and recipient
				// state, queried on every read. The result is empty when none matches.
				InfSubstTributaria infoSubstTrib = new InfSubstTributaria(telosPb);

				infoSubstTrib.EmpresaSubstituicao = NotaFiscal.EmpresaNota;
				infoSubstTrib.EstadoDestino = this.DestinarioRemetente.EnderecoPessoa.EstadoEndereco;
				if (infoSubstTrib.Exists())
				{
					return infoSubstTrib.InscEstSubstTrib;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Inscrição Municipal
		/// </summary>
		protected override string EmitenteInscricaoMunicipal
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.InscrMunicipal;
			}
		}

		/// <summary>
		/// Logradouro
		/// </summary>
		protected override string EmitenteLogradouro
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Logradouro;
			}
		}

		/// <summary>
		/// Município
		/// </summary>
		protected override string EmitenteMunicipioNome
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Cidade.Nome;
			}
		}

		/// <summary>
		/// Número
		/// </summary>
		protected override string EmitenteNumero
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.Numero.ToString();
			}
		}

		/// <summary>
		/// Código do Pais
		/// </summary>
		protected override string EmitentePaisCodigoBACEN
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.PaisEndereco.CodigoBACEN;
			}
		}

		/// <summary>
		/// Nome do Pais
		/// </summary>
		protected override string EmitentePaisNome
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.PaisEndereco.Nome;
			}
		}

		/// <summary>
		/// Telefone
		/// </summary>
		protected override string EmitenteTelefone
		{
			get
			{
				string telefone = string.Empty;
				// Applies the same rules as DestinatarioTelefone: first phone only, DDD of one or
				// two digits, and at most 8 digits in the number.
				foreach (Telefone telefoneEmitente in NotaFiscal.EmpresaNota.Pessoa.TelefonesPessoa)
				{
					if ((telefoneEmitente.DDD == 0) || (telefoneEmitente.DDD.ToString().Length > 2))
					{
						throw new Exception();
					}

					string numeroTelefone = ManipuladorString.RetornaTextoSemFormatacao(telefoneEmitente.Numero);
					numeroTelefone = numeroTelefone.Replace(" ", string.Empty);

					if (numeroTelefone.Length > 8)
					{
						throw new Exception();
					}

					telefone = telefoneEmitente.DDD.ToString() + numeroTelefone;
					break;
				}

				return telefone;
			}
		}

		/// <summary>
		/// UF
		/// </summary>
		protected override string EmitenteUF
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.Sigla;
			}
		}

		/// <summary>
		/// Bairro - Endereço Entrega
		/// </summary>
		protected override string EnderecoBairro
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Bairro;
			}
		}

		/// <summary>
		/// Complemento - Endereço Entrega
		/// </summary>
		protected override string EnderecoComplemento
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Complemento;
			}
		}

		/// <summary>
		/// Endereço de entrega diferente do endereço do destinatário
		/// </summary>
		protected override bool EnderecoEntregaDiferenteEnderecoDestinatario
		{
			get
			{
				// True only when a delivery address is set and its AutoId differs from the
				// recipient's address. The Endereco* getters dereference EnderecoEntregaNota
				// without a check, so they should be read only when this is true.
				if ((NotaFiscal.EnderecoEntregaNota != null) &&
					(NotaFiscal.EnderecoEntregaNota.AutoId != DestinarioRemetente.EnderecoPessoa.AutoId))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Logradouro - Endereço Entrega
		/// </summary>
		protected override string EnderecoLogradouro
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Logradouro;
			}
		}

		/// <summary>
		/// Município - Código IBGE - Endereço Entrega
		/// </summary>
		protected override string EnderecoMunicipioCodigoIBGE
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Cidade.CodigoIBGE;
			}
		}

		/// <summary>
		/// Município - Nome - Endereço Entrega
		/// </summary>
		protected override string EnderecoMunicipioNome
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Cidade.Nome;
			}
		}

		/// <summary>
		/// Número - Endereço Entrega
		/// </summary>
		protected override string EnderecoNumero
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.Numero.ToString();
			}
		}

		/// <summary>
		/// UF - Endereço Entrega
		/// </summary>
		protected override string EnderecoUF
		{
			get
			{
				return NotaFiscal.EnderecoEntregaNota.EstadoEndereco.Sigla;
			}
		}

		/// <summary>
		/// Tag Finalidade Emissão.
		/// </summary>
		protected override string FinalidadeEmissao
		{
			get
			{
				return NotaFiscal.TipoOperacaoNota.FinalidadeEmissao.ToString();
			}
		}

		/// <summary>
		/// Tag Forma Emissão
		/// 
		/// 1 Normal
		/// 2 Contingência
		/// </summary>
		protected override string FormaEmissao
		{
			get
			{
				// Holds whatever the constructor stored; the setter lets the base replace it.
				return _formaEmissao;
			}

			set
			{
				_formaEmissao = value;
			}
		}

		/// <summary>
		/// Forma de Pagamento
		/// </summary>
		protected override string FormaPagamento
		{
			get
			{
				// ContasReceber "N" returns "2" without querying installments.
				if (NotaFiscal.TipoOperacaoNota.ContasReceber == "N")
				{
					return "2";
				}

				// Otherwise the NumeroDias of every installment of the note's payment condition
				// are summed.
				ParcelasCondicaoPagamento parcelas = new ParcelasCondicaoPagamento(telosPb);
				parcelas.FilterByCondicaoPgto(NotaFiscal.CondicaoPagamentoNota);
				parcelas.LoadSet();

				int total = 0;

				foreach (ParcelaCondicaoPagamento parcela in parcelas)
				{
					total += parcela.NumeroDias;
				}

				// A total of 0, from no installments or only 0-day ones, gives "0"; any other
				// total gives "1". For example, installments of 30 and 60 days sum to 90, which
				// gives "1".
				if (total == 0)
				{
					return "0";
				}

				return "1";
			}
		}

		/// <summary>
		/// Formato Impressão Danfe
		/// </summary>
		protected override string FormatoImpressaoDANFE
		{
			get
			{
				// A new configuration control is created on each read; the value comes from its
				// ConfiguracaoNotasFiscaisEmpresaCorrente.
				ControleConfiguracaoNotasFiscais ctrlConfiguracoesNFe = new ControleConfiguracaoNotasFiscais(telosPb);

				return ctrlConfiguracoesNFe.ConfiguracaoNotasFiscaisEmpresaCorrente.FormatoImpressaoDANFE.ToString();
			}
		}

		/// <summary>
		/// Identificação Ambiente
		/// </summary>
		protected override string IdentificacaoAmbiente
		{
			get
			{
				ParametroInterno parametro = new ParametroInterno(telosPb);

				// The parameter "IdentificacaoAmbiente" is looked up for the note's company code.
				// When it is missing, a NotImplementedException is thrown instead of a default
				// being returned.
				parametro.FiltroEmpresa = NotaFiscal.EmpresaNota.Codigo;
				parametro.NomeParametro = "IdentificacaoAmbiente";

				if (!parametro.Exists())
				{
					throw new NotImplementedException("Parâmetro Identificação Ambiente não Implementado.");
				}

				return parametro.Valor;
			}
		}

		/// <summary>
		/// Informações Adicionadas
		/// </summary>
		protected override string InformacoesAdicionaisContribuinte
		{
			get
			{
				// Only Environment.NewLine sequences are replaced with spaces; other line-break
				// characters pass through unchanged.
				return NotaFiscal.Observacoes.Replace(Environment.NewLine, " ");
			}
		}

		/// <summary>
		/// Modelo
		/// 
		/// 55 NF-e
		/// 01 Nota 1A
		/// </summary>
		protected override string Modelo
		{
			get
			{
				// Always "55" for this note, while the referenced entries in
				// ControleNotaFiscalEletronicaReferenciaSaida report "01".
				return "55";
			}
		}

		/// <summary>
		/// Motorista
		/// </summary>
		protected override bool Motorista
		{
			get
			{
				// Always false for outgoing notes, like RetencaoPrevidenciaSocial; the related
				// base and value getters return zero.
				return false;
			}
		}

		/// <summary>
		/// Nome Fantasia
		/// </summary>
		protected override string EmitenteNomeFantasia
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.Nome;
			}
		}

		/// <summary>
		/// Razão Social
		/// </summary>
		protected override string EmitenteRazaoSocial
		{
			get
			{
				return NotaFiscal.EmpresaNota.Pessoa.RazaoSocial;
			}
		}


		/// <summary>
		/// Nota Fiscal Referenciada
		/// </summary>
		protected override ControleNotaFiscalEletronicaReferencia NotaFiscalReferencia
		{
			get
			{
				// Null when there are no referenced notes. The control is created once over the
				// shared set, and because its constructor calls MoveFirst, it moves the set's
				// cursor.
				if (_notaFiscalReferencia == null && NotasFiscaisReferenciadas.HasObjects)
				{
					_notaFiscalReferencia = new ControleNotaFiscalEletronicaReferenciaSaida(telosPb, NotasFiscaisReferenciadas);
				}

				return _notaFiscalReferencia;
			}
		}

		/// <summary>
		/// Número
		/// </summary>
		protected override int Numero
		{
			get
			{
				return NotaFiscal.Numero;
			}
		}

		/// <summary>
		/// Retenção Previdência Social
		/// </summary>
		protected override bool RetencaoPrevidenciaSocial
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Base Cálculo Previdência e Social
		/// </summary>
		protected override decimal RetencaoPrevidenciaSocialBaseCalculo
		{
			get
			{
				return Decimal.Zero;
			}
		}

		/// <summary>
		/// Valor Previdência Social
		/// </summary>
		protected override decimal RetencaoPrevidenciaSocialValor
		{
			get
			{
				return Decimal.Zero;
			}
		}

		/// <summary>
		/// Série
		/// </summary>
		protected override string Serie
		{
			get
			{
				return this.NotaFiscal.Serie.Serie;
			}
		}

		/// <summary>
		/// Tipo da NF
		/// </summary>
		protected override string Tipo
		{
			get
			{
				// Always "1" for this class.
				return "1";
			}
		}

		/// <summary>
		/// Transportador
		/// </summary>
		protected override bool Transportador
		{
			get
			{
				// The Transportador* getters dereference TransportadorNota without a check, so
				// they should be read only when this is true.
				if (NotaFiscal.TransportadorNota != null)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Bairro
		/// </summary>
		protected override string TransportadorBairro
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Bairro;
			}
		}

		/// <summary>
		/// CNPJ
		/// </summary>
		protected override string TransportadorCNPJ
		{
			get
			{
				// Like the recipient, only Tipo "J" fills the CNPJ and only Tipo "F" fills the
				// CPF.
				if (NotaFiscal.TransportadorNota.PessoaCredor.Tipo == "J")
				{
					return NotaFiscal.TransportadorNota.PessoaCredor.CNP;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Complemento
		/// </summary>
		protected override string TransportadorComplemento
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Complemento;
			}
		}

		/// <summary>
		/// CPF
		/// </summary>
		protected override string TransportadorCPF
		{
			get
			{
				if (NotaFiscal.TransportadorNota.PessoaCredor.Tipo == "F")
				{
					return NotaFiscal.TransportadorNota.PessoaCredor.CNP;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Inscrição Estadual
		/// </summary>
		protected override string TransportadorInscricaoEstadual
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.InscrEstadual;
			}
		}

		/// <summary>
		/// Logradouro
		/// </summary>
		protected override string TransportadorLogradouro
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Logradouro;
			}
		}

		/// <summary>
		/// Nome Município
		/// </summary>
		protected override string TransportadorMunicipioNome
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Cidade.Nome;
			}
		}

		/// <summary>
		/// Nome/Razão Social
		/// </summary>
		protected override string TransportadorNomeRazaoSocial
		{
			get
			{
				// Name priority is the note's own TransportadorNome, then the carrier's
				// RazaoSocial, then its Nome. Each fallback happens only on an exact empty string.
				string nomeRazaoSocial = NotaFiscal.TransportadorNome;
				if (nomeRazaoSocial == string.Empty)
				{
					nomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.RazaoSocial;
					if (nomeRazaoSocial == string.Empty)
					{
						nomeRazaoSocial = NotaFiscal.TransportadorNota.PessoaCredor.Nome;
					}
				}
				return nomeRazaoSocial;
			}
		}

		/// <summary>
		/// Número
		/// </summary>
		protected override string TransportadorNumero
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.Numero.ToString();
			}
		}

		/// <summary>
		/// UF
		/// </summary>
		protected override string TransportadorUF
		{
			get
			{
				return NotaFiscal.TransportadorNota.PessoaCredor.EnderecoPessoa.EstadoEndereco.Sigla;
			}
		}

		/// <summary>
		/// Modalidade Frete
		/// 
		/// 0-Por conta do emitente;1-Por conta do destinatário/remetente;2-Por conta de terceiros;9-Sem frete (v2.0)
		/// </summary>
		protected override string TransporteModalidadeFrete
		{
			get
			{
				// "D" gives "1" and any other value, including empty, gives "0"; codes "2" and "9"
				// are never produced.
				if (NotaFiscal.ResponsavelFrete == "D")
				{
					return "1";
				}
				else
				{
					return "0";
				}
			}
		}

		/// <summary>
		/// Placa Veículo
		/// </summary>
		protected override string TransporteVeiculoPlaca
		{
			get
			{
				// The plate goes through the base class's FormatarPlaca before being returned.
				return FormatarPlaca(NotaFiscal.Placa);
			}
		}

		/// <summary>
		/// UF Veículo
		/// </summary>
		protected override string TransporteVeiculoUF
		{
			get
			{
				return NotaFiscal.UFPlacaTransportador;
			}
		}

		/// <summary>
		/// Espécie dos volumes
		/// </summary>
		protected override string TransporteVolumeEspecie
		{
			get
			{
				return NotaFiscal.Especie;
			}
		}

		/// <summary>
		/// Marca dos volumes
		/// </summary>
		protected override string TransporteVolumeMarca
		{
			get
			{
				return NotaFiscal.Marca;
			}
		}

		/// <summary>
		/// Numeração dos volumes
		/// </summary>
		protected override string TransporteVolumeNumeracao
		{
			get
			{
				return NotaFiscal.NumeroVolumes;
			}
		}

		/// <summary>
		/// Peso Bruto
		/// </summary>
		protected override string TransporteVolumePesoBruto
		{
			get
			{
				if (NotaFiscal.PesoBruto > Decimal.Zero)
				{
					// Uses the current culture's separators with three decimals, so 1234.5 becomes
					// "1,234.500" under an English culture. Zero or negative weights give the
					// empty string.
					return NotaFiscal.PesoBruto.ToString("#,###0.000");
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Peso Liquido
		/// </summary>
		protected override string TransporteVolumePesoLiquido
		{
			get
			{
				if (NotaFiscal.PesoLiquido > Decimal.Zero)
				{
					return NotaFiscal.PesoLiquido.ToString("#,###0.000");
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Quantidade
		/// </summary>
		protected override string TransporteVolumeQuantidade
		{
			get
			{
				return NotaFiscal.QuantidadeVolumes;
			}
		}

		/// <summary>
		/// Valor COFINS
		/// </summary>
		protected override decimal ValorCOFINS
		{
			get
			{
				return NotaFiscal.ValorTotalCOFINS;
			}
		}

		/// <summary>
		/// Valor PIS
		/// </summary>
		protected override decimal ValorPIS
		{
			get
			{
				return NotaFiscal.ValorTotalPIS;
			}
		}

		/// <summary>
		/// Valor Total
		/// </summary>
		protected override decimal ValorTotal
		{
			get
			{
				return NotaFiscal.ValorTotalNota;
			}
		}
		/// <summary>
		/// Valor Total Desconto
		/// </summary>
		protected override decimal ValorTotalDesconto
		{
			get
			{
				return this.NotaFiscal.Desconto;
			}
		}

		/// <summary>
		/// Valor Total Frete
		/// </summary>
		protected override decimal ValorTotalFrete
		{
			get
			{
				return this.NotaFiscal.ValorFrete;
			}
		}

		/// <summary>
		/// Valor Total ICMS
		/// </summary>
		protected override decimal ValorTotalICMS
		{
			get
			{
				return NotaFiscal.ValorTotalICMS;
			}
		}

		/// <summary>
		/// Valor Total ICMS Substituição Tributária
		/// </summary>
		protected override decimal ValorTotalICMSSubstituicaoTributaria
		{
			get
			{
				return NotaFiscal.ValorICMSSubstituicao;
			}
		}

		/// <summary>
		/// Valor Total Imposto de Importação
		/// </summary>
		protected override decimal ValorTotalImpostoImportação
		{
			get
			{
				// Always zero: no import tax is read from the note.
				return Decimal.Zero;
			}
		}

		/// <summary>
		/// Valor Total IPI
		/// </summary>
		protected override decimal ValorTotalIPI
		{
			get
			{
				return this.NotaFiscal.ValorTotalIPI;
			}
		}

		/// <summary>
		/// Valor Total Produtos
		/// </summary>
		protected override decimal ValorTotalProdutos
		{
			get
			{
				// Produtos
				decimal produtos = Decimal.Zero;

				// Sums ValorTotal of product items only; services are totalled separately in
				// ValorTotalServicos.
				foreach (ItemNFSProduto itemProduto in NotaFiscal.NotaFiscalDoItem)
				{
					produtos += itemProduto.ValorTotal;
				}

				return produtos;
			}
		}

		/// <summary>
		/// Valor Total Seguro
		/// </summary>
		protected override decimal ValorTotalSeguro
		{
			get
			{
				return this.NotaFiscal.ValorSeguro;
			}
		}

		/// <summary>
		/// Valor Total Serviços
		/// </summary>
		protected override decimal ValorTotalServicos
		{
			get
			{
				// Servicos
				decimal servicos = Decimal.Zero;

				// Sums service items only, the counterpart of ValorTotalProdutos.
				foreach (ItemNFSServico itemServico in NotaFiscal.NotaFiscalDoItemServico)
				{
					servicos += itemServico.ValorTotal;
				}

				return servicos;
			}
		}

		/// <summary>
		/// Versão Processo de Emissão
		/// </summary>
		protected override string VersaoProcessoEmissao
		{
			get
			{
				ParametroGlobal parametroGlobal = new ParametroGlobal(telosPb);

				// The global parameter is loaded on every read; only its VersaoBase is used.
				parametroGlobal.Load();

				return parametroGlobal.VersaoBase;
			}
		}

		#endregion

		#region Protected Methods

		protected override void SalvarChaveAcessoNFe(string chave)
		{
			// A fresh instance is loaded by the cached note's AutoId, edited and updated, so only
			// ChaveAcessoNFe changes on that record. The cached _notaFiscal object is not modified
			// by this code.
			NotaFiscalSaida notaFiscalSaida = new NotaFiscalSaida(telosPb);

			notaFiscalSaida.AutoId = NotaFiscal.AutoId;

			notaFiscalSaida.Load();
			notaFiscalSaida.Edit();
			notaFiscalSaida.ChaveAcessoNFe = chave;
			notaFiscalSaida.Update();
		}
		#endregion
	}
}
