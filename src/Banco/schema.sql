-- The ERP's tables, one per entity class: AutoId, TelosRgDt and TelosRgUs, then one column per
-- property. A reference column holds the other row's AutoId.

CREATE TABLE AgenteComercial (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Descricao TEXT,
	ComissaoAgenteComercial TEXT,
	PercComissaoProdutos NUMERIC,
	Coordenador INTEGER,
	CredorAgenteComercial INTEGER
);

CREATE TABLE AgenteRecebedor (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE Almoxarifado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE AtendimentoCorrida (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	QuantidadeAtendida NUMERIC,
	ItemNFSAtendimento INTEGER,
	CorridaAtendimento INTEGER
);

CREATE TABLE AtendimentoLote (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	QuantidadeAtendida NUMERIC,
	ItemNFSAtendimento INTEGER,
	LoteAtendimento INTEGER
);

CREATE TABLE CFOPossivel (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	TipoOperacaoRelacao INTEGER,
	CFOPRelacao INTEGER,
	PadraoDentroEstado INTEGER,
	PadraoForaEstado INTEGER,
	PadraoExterior INTEGER
);

CREATE TABLE CFOp (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT,
	Tipo TEXT
);

CREATE TABLE CategoriaCliente (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE CategoriaCredor (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Descricao TEXT
);

CREATE TABLE CentroApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	CodigoReduzido TEXT,
	Descricao TEXT
);

CREATE TABLE Cidade (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Nome TEXT,
	CodigoIBGE TEXT,
	EstadoMunicipio INTEGER
);

CREATE TABLE ClasseCarvao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT
);

CREATE TABLE ClassificacaoFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	CodigoFiscal TEXT,
	Descricao TEXT,
	Genero TEXT
);

CREATE TABLE Cliente (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	PessoaCliente INTEGER,
	CodigoCliente INTEGER,
	CodigoSuframa TEXT,
	NaturezaCliente TEXT,
	DiasUteisVencimento INTEGER,
	DiaEspecialVencSemana INTEGER,
	LogradouroCobranca TEXT,
	NumeroCobranca TEXT,
	ComplementoCobranca TEXT,
	BairroCobranca TEXT,
	CEPCobranca TEXT,
	CidadeCobranca INTEGER,
	EstadoCobranca INTEGER,
	CategoriaClienteCliente INTEGER
);

CREATE TABLE Compromisso (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoCompromisso INTEGER,
	Parcela INTEGER,
	DataPrevisao TEXT,
	DataVencimento TEXT,
	Valor NUMERIC,
	SituacaoCompromissoCompromisso TEXT
);

CREATE TABLE CondicaoPagamento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT
);

CREATE TABLE ConfiguracaoCarvao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaConfigurada INTEGER,
	ContribuicaoSocial INTEGER
);

CREATE TABLE ConfiguracaoNotasFiscais (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaConfiguracao INTEGER,
	ValorMaximoArredondamento NUMERIC,
	NumeradorNFE TEXT,
	EmpresaContribuinteIPI TEXT,
	CopiarObsCP TEXT,
	CampoExtraNotasFiscais TEXT,
	FormatoImpressaoDANFE INTEGER,
	TipoMovtoCCAgComDefault TEXT,
	HistoricoMovtoCCAgComDefault TEXT
);

CREATE TABLE ConfiguracaoProducao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ControleSaldoLote TEXT,
	EmpresaConfiguracao TEXT
);

CREATE TABLE ConfiguracaoVendas (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaConfiguracao INTEGER,
	UsarTabelaPrecoOrcamento INTEGER,
	CategoriaClienteAtacadista INTEGER
);

CREATE TABLE ContaApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	CodigoReduzido TEXT,
	Descricao TEXT
);

CREATE TABLE ContaContabil (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	CodigoReduzido TEXT,
	Descricao TEXT
);

CREATE TABLE Corrida (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ItemPedidoCorrida INTEGER
);

CREATE TABLE CreditoDebitoComplementar (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE CreditoDebitoComplementarNFE (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NotaFiscalEntrada INTEGER,
	TipoCreditoDebito TEXT,
	Descricao TEXT,
	Valor NUMERIC,
	SomarTotalProdutosImpressao INTEGER
);

CREATE TABLE CreditoDebitoComplementarNFS (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NotaFiscalSaida INTEGER,
	Valor NUMERIC,
	CreditoDebitoComplementar INTEGER
);

CREATE TABLE Credor (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	PessoaCredor INTEGER,
	CategoriaCredor INTEGER,
	ModeloImpressaoNFEntrada INTEGER,
	Codigo INTEGER,
	NaturezaPadrao TEXT
);

CREATE TABLE CronogramaMedicao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE DiaVencimentoCliente (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ClienteVencimento INTEGER,
	DiaVencimento INTEGER
);

CREATE TABLE Documento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	FiltroEmpresa TEXT,
	CredorDocumento INTEGER,
	TipoDocDocumento INTEGER,
	NumeroDocumento TEXT,
	Serie TEXT,
	NaturezaDocumento TEXT,
	DataEmissao TEXT,
	DataRecebimentoDocto TEXT,
	ValorDocumento NUMERIC,
	Desconto NUMERIC,
	Total NUMERIC,
	CondicaoPgtoDocumento INTEGER,
	Autorizantecompromisso INTEGER,
	ObsComplementar TEXT,
	Cancelado INTEGER
);

CREATE TABLE DocumentoBaixa (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DataCredito TEXT
);

CREATE TABLE DocumentoEstoque (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Tipo TEXT,
	DataDocumento TEXT,
	Historico TEXT,
	Estornado INTEGER
);

CREATE TABLE DocumentoPagarNFE (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocPagar INTEGER,
	NFEOrigem INTEGER
);

CREATE TABLE DocumentoReceberNFS (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocReceber INTEGER,
	NFSOrigem INTEGER,
	ValorComissaoAgenteComercial NUMERIC,
	ValorComissaoCoordenador NUMERIC
);

CREATE TABLE DocumentosReceber (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NumeroDocumento TEXT,
	Serie TEXT,
	EmpresaDocumento TEXT,
	TipoDocumentoDocumento INTEGER,
	ClienteDocumento INTEGER,
	NaturezaDocumentosReceber TEXT,
	DataEmissao TEXT,
	DataMedicao INTEGER,
	AgenteComercialDocumento INTEGER,
	DataVencimentoDocumento TEXT,
	DataQuitacao TEXT,
	ValorDocumentoReceber NUMERIC,
	TotalaReceber NUMERIC,
	TotalPrincipalRecebido NUMERIC,
	StatusDocumento INTEGER,
	ValorComissaoAgenteComercial NUMERIC,
	MomentoGeracaoComissaoAgCom TEXT,
	ValorComissaoCoordenador NUMERIC,
	MomentoGeracaoComissaoCoord TEXT
);

CREATE TABLE ElementoQuimico (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE Empresa (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Pessoa INTEGER,
	CNAE TEXT,
	Logotipo BLOB
);

CREATE TABLE Endereco (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Logradouro TEXT,
	Numero INTEGER,
	Complemento TEXT,
	Bairro TEXT,
	CEP TEXT,
	Cidade INTEGER,
	EstadoEndereco INTEGER,
	PaisEndereco INTEGER
);

CREATE TABLE Estado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Nome TEXT,
	Sigla TEXT,
	CodigoIBGE TEXT,
	PaisEstado INTEGER
);

CREATE TABLE EstadoCompromisso (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Nome TEXT
);

CREATE TABLE FaixaMaterial (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	MaterialFaixaLote INTEGER,
	ElementoFaixaLote INTEGER,
	Minimo NUMERIC,
	Maximo NUMERIC
);

CREATE TABLE FaixaVariante (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ElementoFaixaVariante INTEGER,
	Minimo NUMERIC,
	Maximo NUMERIC,
	VarianteFaixa INTEGER
);

CREATE TABLE Fatura (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Numero INTEGER,
	DataEmissao TEXT,
	ClienteFatura INTEGER,
	CondicaoPagamentoFatura INTEGER
);

CREATE TABLE FaturaNotaFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	FaturaNota INTEGER,
	NotaFiscal INTEGER
);

CREATE TABLE Feriado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Dia INTEGER,
	Mes INTEGER
);

CREATE TABLE GrupoMateriais (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Estrutura TEXT,
	Descricao TEXT
);

CREATE TABLE GuiaAmbiental (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Numero TEXT,
	TipoGuia INTEGER
);

CREATE TABLE HistoricoDocumento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoHistorico INTEGER,
	DataHora TEXT,
	DescricaoHistorico TEXT
);

CREATE TABLE HistoricoDocumentosReceber (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoReceberHistorico INTEGER,
	DataHora TEXT,
	DescricaoHistorico TEXT,
	ResponsavelHistorico INTEGER
);

CREATE TABLE IcmsPorEstado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EstadoOrigem INTEGER,
	EstadoDestino INTEGER,
	ICMS NUMERIC
);

CREATE TABLE ImpostoNFE (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFEOrigem INTEGER,
	ImpostoNota INTEGER,
	Percentual NUMERIC,
	PercentualBaseCalculo NUMERIC,
	ValorBaseCalculo NUMERIC,
	Valor NUMERIC
);

CREATE TABLE ImpostoNFS (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Percentual NUMERIC,
	Valor NUMERIC,
	ImpostoNota INTEGER,
	NFSOrigem INTEGER
);

CREATE TABLE ImpostoNaFonte (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT,
	LeiImposto TEXT,
	PercentualPadrao NUMERIC
);

CREATE TABLE ImpostoRecebido (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoRecebido INTEGER,
	ImpostoFonte INTEGER,
	Percentual NUMERIC,
	Valor NUMERIC,
	PercentualBaseCalculo NUMERIC,
	ValorBaseCalculo NUMERIC
);

CREATE TABLE InfSubstTributaria (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaSubstituicao INTEGER,
	EstadoDestino INTEGER,
	InscEstSubstTrib TEXT
);

CREATE TABLE InformacaoImportacao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaInformacao INTEGER,
	DataBloqueio TEXT
);

CREATE TABLE InscricaoProdutorRural (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	FornecedorCarvao INTEGER,
	EnderecoOrigem INTEGER,
	NumeroInscricao TEXT
);

CREATE TABLE InterfaceModulo (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ModuloOrigem TEXT,
	ModuloDestino TEXT,
	Ativa INTEGER
);

CREATE TABLE ItemDocumentoEstoque (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Documento INTEGER,
	MaterialItem INTEGER,
	AlmoxarifadoItem INTEGER,
	Quantidade NUMERIC,
	Valor NUMERIC
);

CREATE TABLE ItemNFEProduto (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFEItem INTEGER,
	AlmoxarifadoItem INTEGER,
	MaterialItem INTEGER,
	CFOPItem INTEGER,
	ItemOrdemCompraNota INTEGER,
	SituacaoTributariaItemA INTEGER,
	SituacaoTributariaItemB INTEGER,
	SituacaoTributariaIPI INTEGER,
	UnidadeCompra INTEGER,
	DescricaoMaterial TEXT,
	Observacao TEXT,
	Quantidade NUMERIC,
	QtdPendenteItemOrdemCompra NUMERIC,
	ValorUnitario NUMERIC,
	ValorTotal NUMERIC,
	CustoTotal NUMERIC,
	BaseCalculoICMS NUMERIC,
	AliquotaICMS NUMERIC,
	ValorICMS NUMERIC,
	AliquotaIPI NUMERIC,
	ValorIPI NUMERIC,
	AliquotaPIS NUMERIC,
	AliquotaCOFINS NUMERIC,
	ValorRateadoPIS NUMERIC,
	ValorRateadoCofins NUMERIC,
	ValorRateadoDesconto NUMERIC,
	ValorRateadoFrete NUMERIC,
	ClassificacaoFiscalItem INTEGER
);

CREATE TABLE ItemNFEServico (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFSItem INTEGER,
	ServicoItem INTEGER,
	UnidadeItem INTEGER,
	ItemOrdemCompraNota INTEGER,
	DescricaoServico TEXT,
	Quantidade NUMERIC,
	QtdPendenteItemOrdemCompra NUMERIC,
	ValorUnitario NUMERIC,
	ValorTotal NUMERIC,
	CustoTotal NUMERIC,
	ValorISS NUMERIC
);

CREATE TABLE ItemNFSProduto (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	AliquotaCOFINS NUMERIC,
	AliquotaICMS NUMERIC,
	AliquotaIPI NUMERIC,
	AliquotaPIS NUMERIC,
	AliquotaSubstituicaoTributaria NUMERIC,
	BaseCalculoICMS NUMERIC,
	BaseCalculoSubstituicao NUMERIC,
	DescricaoMaterial TEXT,
	ItemPedidoOrigem INTEGER,
	PedidoOrigem INTEGER,
	PercentualReducaoBCICMS NUMERIC,
	Quantidade NUMERIC,
	ValorCOFINS NUMERIC,
	ValorICMS NUMERIC,
	ValorIPI NUMERIC,
	ValorPIS NUMERIC,
	ValorRateadoDesconto NUMERIC,
	ValorRateadoFrete NUMERIC,
	ValorSubstituicaoTributaria NUMERIC,
	ValorTotal NUMERIC,
	ValorUnitario NUMERIC,
	AlmoxarifadoItem INTEGER,
	CFOPItem INTEGER,
	ClassificacaoFiscalItem INTEGER,
	MaterialItem INTEGER,
	NFSItem INTEGER,
	SituacaoTributariaIPI INTEGER,
	SituacaoTributariaItemA INTEGER,
	SituacaoTributariaItemB INTEGER,
	UnidadeItem INTEGER,
	VarianteItem INTEGER
);

CREATE TABLE ItemNFSServico (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	AliquotaICMS NUMERIC,
	AliquotaISS NUMERIC,
	BaseCalculoICMS NUMERIC,
	ItemPedidoOrigem INTEGER,
	PedidoOrigem INTEGER,
	Quantidade NUMERIC,
	ValorICMS NUMERIC,
	ValorISS NUMERIC,
	ValorTotal NUMERIC,
	ValorUnitario NUMERIC,
	NFSItem INTEGER,
	ServicoItem INTEGER,
	UnidadeItem INTEGER
);

CREATE TABLE ItemOrdemCompra (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	QuantidadePendente NUMERIC,
	QuantidadeRecebida NUMERIC,
	ValorUnitario NUMERIC,
	OrdemCompra INTEGER
);

CREATE TABLE ItemPedidoProduto (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	QtdFaturada NUMERIC,
	QuantidadeFaturadaNF NUMERIC,
	QuantidadeEntregue NUMERIC,
	SituacaoFaturamentoItemPedido TEXT,
	PedidoItem INTEGER,
	ProdutoItem INTEGER,
	VarianteItem INTEGER
);

CREATE TABLE ItemPedidoServico (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	QtdFaturada NUMERIC,
	QuantidadeFaturadaNF NUMERIC,
	SituacaoFaturamentoItemPedido TEXT
);

CREATE TABLE ItemServicoOrdemCompra (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	QuantidadePendente NUMERIC,
	QuantidadeRecebida NUMERIC,
	ValorUnitario NUMERIC,
	OrdemCompra INTEGER
);

CREATE TABLE Limite (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	LimiteInferior NUMERIC,
	LimiteSuperior NUMERIC,
	PercComissao NUMERIC
);

CREATE TABLE Lote (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Saldo NUMERIC,
	ItemPedidoLote INTEGER
);

CREATE TABLE Material (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Grupo INTEGER,
	Codigo TEXT,
	Descricao TEXT,
	Abreviatura TEXT,
	Modelo TEXT
);

CREATE TABLE ModeloDocumentoFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE ModeloImpressaoFatura (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	TamanhoFonte INTEGER,
	Altura INTEGER,
	Largura INTEGER
);

CREATE TABLE ModeloImpressaoNF (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT,
	FiltroEmpresaModelo TEXT,
	TamanhoFonte INTEGER,
	TipoNota TEXT
);

CREATE TABLE Motorista (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	PessoaMotorista INTEGER
);

CREATE TABLE MovimentoCCAgenteComercial (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	AgenteComercialMovimento INTEGER,
	Sequencial INTEGER,
	TipoDoMovimento TEXT,
	DataDocumento TEXT,
	NumDocumento TEXT,
	Valor NUMERIC,
	Historico TEXT,
	Cancelado INTEGER
);

CREATE TABLE NotaFiscalEntrada (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Fornecedor INTEGER,
	EmpresaNota INTEGER,
	EnderecoFornecedor INTEGER,
	TipoOperacaoNota INTEGER,
	CFOPNota INTEGER,
	CondicaoPagamentoNota INTEGER,
	TransportadorNota INTEGER,
	Numero INTEGER,
	Serie TEXT,
	Selo TEXT,
	TipoNFE TEXT,
	TipoNota TEXT,
	StatusNota TEXT,
	SistemaOrigem TEXT,
	ChaveAcessoNFe TEXT,
	Conhecimento TEXT,
	Observacao TEXT,
	DataEmissao TEXT,
	DataRecebimento TEXT,
	DataEstoque TEXT,
	BaseCalculoICMS NUMERIC,
	BaseSubstituicaoTributaria NUMERIC,
	ValorICMS NUMERIC,
	ValorSubstituicaoTributaria NUMERIC,
	ValorIPI NUMERIC,
	ValorISS NUMERIC,
	ValorPIS NUMERIC,
	ValorCofins NUMERIC,
	ValorProdutos NUMERIC,
	ValorServicos NUMERIC,
	ValorFrete NUMERIC,
	ValorSeguro NUMERIC,
	Despesas NUMERIC,
	Desconto NUMERIC,
	ValorTotal NUMERIC,
	TotalImpostosRetidos NUMERIC,
	SomarFreteNota INTEGER,
	ResponsavelFrete TEXT,
	TransportadorNome TEXT,
	PlacaTransportador TEXT,
	UFPlacaTransportador TEXT,
	Especie TEXT,
	Marca TEXT,
	NumeroVolumes TEXT,
	QuantidadeVolumes NUMERIC,
	PesoBruto NUMERIC,
	PesoLiquido NUMERIC
);

CREATE TABLE NotaFiscalEntradaReferencia (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NotaFiscalEntrada INTEGER,
	NotaFiscalReferencia INTEGER
);

CREATE TABLE NotaFiscalFornecedor (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DataEmissao TEXT,
	NumeroNF TEXT,
	PesoBruto NUMERIC,
	PesoLiquido NUMERIC,
	Metragem NUMERIC
);

CREATE TABLE NotaFiscalSaida (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	BaseCalculoSubstituicao NUMERIC,
	Cancelada INTEGER,
	ChaveAcessoNFe TEXT,
	ComissaoAgenteComercial NUMERIC,
	ComissaoCoordenador NUMERIC,
	CosignatarioFretePago INTEGER,
	DataEmissao TEXT,
	DataFaturamento TEXT,
	DataSaida TEXT,
	Desconto NUMERIC,
	Despesas NUMERIC,
	EmbarqueLocal TEXT,
	Especie TEXT,
	Marca TEXT,
	NaturezaCarga TEXT,
	Numero INTEGER,
	NumeroNotaFiscalTransporte INTEGER,
	NumeroVolumes TEXT,
	ObservacaoNotasFilhas TEXT,
	Observacoes TEXT,
	PesoBruto NUMERIC,
	PesoLiquido NUMERIC,
	Placa TEXT,
	QuantidadeVolumes TEXT,
	RedespachoEmpresa TEXT,
	RedespachoFretePago INTEGER,
	ResponsavelFrete TEXT,
	TransportadorNome TEXT,
	UFPlacaTransportador TEXT,
	ValorFrete NUMERIC,
	ValorICMSSubstituicao NUMERIC,
	ValorNotaFiscalTransporte NUMERIC,
	ValorSeguro NUMERIC,
	ValorTotalCOFINS NUMERIC,
	ValorTotalICMS NUMERIC,
	ValorTotalIPI NUMERIC,
	ValorTotalISS NUMERIC,
	ValorTotalNota NUMERIC,
	ValorTotalPIS NUMERIC,
	ValorTotalProdutos NUMERIC,
	ValorTotalServicos NUMERIC,
	AgenteComercialNota INTEGER,
	CfopNota INTEGER,
	ClienteNota INTEGER,
	Coleta INTEGER,
	CondicaoPagamentoNota INTEGER,
	Destinatario INTEGER,
	EmbarqueUF INTEGER,
	EmpresaDestino INTEGER,
	EmpresaNota INTEGER,
	EnderecoEntregaNota INTEGER,
	Entrega INTEGER,
	Fornecedor INTEGER,
	FornecedorNFE INTEGER,
	MeioPagamentoNota INTEGER,
	Redespacho INTEGER,
	Remetente INTEGER,
	Serie INTEGER,
	TipoOperacaoNota INTEGER,
	TransportadorNota INTEGER,
	Veiculo INTEGER
);

CREATE TABLE NotaFiscalSaidaReferencia (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFSOrigem INTEGER,
	NotaFiscalReferencia INTEGER
);

CREATE TABLE Ocorrencia (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentosReceberOcorrencia INTEGER,
	DataOcorrencia TEXT,
	AgenteRecebedorOcorrencia INTEGER,
	TipoRecebimentoOcorrencia INTEGER
);

CREATE TABLE OrdemCompra (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Numero INTEGER,
	Autorizante INTEGER,
	CondicaoPagamentoOrdem INTEGER,
	DataEntrega TEXT
);

CREATE TABLE Pais (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Nome TEXT,
	CodigoBACEN TEXT
);

CREATE TABLE ParametroGlobal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	VersaoBase TEXT
);

CREATE TABLE ParametroInterno (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NomeParametro TEXT,
	Valor TEXT,
	FiltroEmpresa TEXT
);

CREATE TABLE ParcelaCondicaoPagamento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	CondicaoPgto INTEGER,
	NumeroDias INTEGER,
	Percentual NUMERIC
);

CREATE TABLE Pedido (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Faturado INTEGER,
	Numero INTEGER,
	OrdemCompra TEXT,
	PedidoAgenteComercial TEXT,
	Redespacho TEXT,
	ClientePedido INTEGER
);

CREATE TABLE PedidoNotaFiscalSaida (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFS INTEGER,
	PedidoFaturado INTEGER
);

CREATE TABLE Pessoa (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Tipo TEXT,
	Nome TEXT,
	RazaoSocial TEXT,
	CNP TEXT,
	InscrEstadual TEXT,
	InscrMunicipal TEXT,
	EnderecoPessoa INTEGER
);

CREATE TABLE PosicaoCampoFatura (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ModeloImpressaoCampo INTEGER,
	CampoDaFatura TEXT,
	LI INTEGER,
	LF INTEGER,
	CI INTEGER,
	CF INTEGER
);

CREATE TABLE PosicaoCampoNotaFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ModeloImpressaoCampo INTEGER,
	Campo TEXT,
	LI INTEGER,
	LF INTEGER,
	CI INTEGER,
	CF INTEGER
);

CREATE TABLE PreLancCPApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoApuracao INTEGER,
	ContaApuracao INTEGER,
	CentroApuracao INTEGER,
	FiltroEmpresa TEXT,
	Valor NUMERIC,
	Historico TEXT
);

CREATE TABLE PreLancCRApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoApuracao INTEGER,
	ContaApuracao INTEGER,
	CentroApuracao INTEGER,
	FiltroEmpresa TEXT,
	Valor NUMERIC,
	Historico TEXT
);

CREATE TABLE PreLancNFEApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoApuracao INTEGER,
	FiltroEmpresa TEXT,
	Historico TEXT,
	Valor NUMERIC,
	ContaApuracao INTEGER,
	CentroApuracao INTEGER
);

CREATE TABLE PreLancNFSApuracao (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoApuracao INTEGER,
	ContaApuracao INTEGER,
	CentroApuracao INTEGER,
	FiltroEmpresa TEXT,
	Valor NUMERIC,
	Historico TEXT
);

CREATE TABLE PreLancamentoContabilNFE (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFEOrigem INTEGER,
	Valor NUMERIC,
	ContaCredito INTEGER,
	ContaDebito INTEGER
);

CREATE TABLE PreLancamentoContabilNFS (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFSOrigem INTEGER
);

CREATE TABLE PrevisaoPagamento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	OrdemCompraPrevisao INTEGER,
	Parcela INTEGER,
	DataPrevisao TEXT,
	Valor NUMERIC
);

CREATE TABLE Recebimento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	DocumentoReceberRecebimento INTEGER,
	DocumentoBaixaRecebimento INTEGER,
	ValorRecebidoRecebimento NUMERIC
);

CREATE TABLE RelacaoItemEstoqueItemNFE (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ItemNFEOrigem INTEGER,
	ItemEstoqueDestino INTEGER
);

CREATE TABLE RelacaoItemEstoqueItemNFS (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ItemEstoqueDestino INTEGER,
	ItemNFSOrigem INTEGER
);

CREATE TABLE ReplicaDadosFiscaisTicket (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFEntrada INTEGER,
	Metragem NUMERIC,
	Densidade NUMERIC,
	DensidadeSeca NUMERIC,
	Umidade NUMERIC,
	NumeroAPEF TEXT,
	ProcessoDesmate TEXT,
	SeloIEF TEXT,
	Motorista INTEGER,
	Guia INTEGER,
	ClasseCarvaoRecebido INTEGER,
	NFFornecedor INTEGER
);

CREATE TABLE Responsavel (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Nome TEXT
);

CREATE TABLE SaldoEstoque (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	MaterialSaldo INTEGER,
	AlmoxarifadoSaldo INTEGER,
	Quantidade NUMERIC,
	ValorTotal NUMERIC,
	CustoMedio NUMERIC
);

CREATE TABLE SerieNotaFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ConfiguracaoNotaFiscal INTEGER,
	Serie TEXT,
	EntradaSaida TEXT,
	ProximoNumero INTEGER,
	ModeloImpressao INTEGER
);

CREATE TABLE ServicoPadronizado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT
);

CREATE TABLE SituacaoTributaria (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE StatusDocumentosReceber (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT
);

CREATE TABLE Telefone (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	PessoaTelefone INTEGER,
	DDD INTEGER,
	Numero TEXT
);

CREATE TABLE Ticket (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFGerada INTEGER,
	FornecedorCarvao INTEGER,
	Cotista INTEGER,
	Numero INTEGER,
	Metragem NUMERIC
);

CREATE TABLE TipoDocumento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT,
	Descricao TEXT
);

CREATE TABLE TipoGuiaAmbiental (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE TipoNotaFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE TipoOperacaoNF (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EntradaSaida TEXT,
	AlteraEstoque TEXT,
	ContasPagar TEXT,
	ContasReceber TEXT,
	Trasnferencia TEXT,
	Devolucao TEXT,
	Contabil TEXT,
	DestacaICMS TEXT,
	DestacaIPI TEXT,
	CaracterizaVenda TEXT,
	OrdemCompraObrigatorio TEXT,
	Comissao TEXT,
	NotaFiscalComplementar TEXT,
	NotaFiscalRemessaFaturamento TEXT,
	AliquotaPIS NUMERIC,
	AliquotaCOFINS NUMERIC,
	Codigo TEXT,
	Descricao TEXT,
	FinalidadeEmissao INTEGER,
	TipoDocCP INTEGER,
	TipoDocumentoEF INTEGER,
	SituacaoTributariaA INTEGER,
	SituacaoTributariaTabB INTEGER,
	SituacaoTributariaIPI INTEGER
);

CREATE TABLE TipoRecebimento (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE Unidade (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE Variante (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE Veiculo (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Placa TEXT,
	Marca TEXT,
	Cidade INTEGER
);
