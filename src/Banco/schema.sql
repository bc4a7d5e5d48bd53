-- The ERP's tables, one per entity class: AutoId, TelosRgDt and TelosRgUs, then one column per
-- property. A reference column holds the other row's AutoId.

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
	Tipo TEXT
);

CREATE TABLE ConfiguracaoNotasFiscais (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EmpresaConfiguracao INTEGER,
	ValorMaximoArredondamento NUMERIC,
	NumeradorNFE TEXT,
	EmpresaContribuinteIPI TEXT
);

CREATE TABLE Credor (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE Empresa (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Codigo TEXT
);

CREATE TABLE Estado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE IcmsPorEstado (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	EstadoOrigem INTEGER,
	EstadoDestino INTEGER,
	ICMS NUMERIC
);

CREATE TABLE ItemNFEProduto (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NFEItem INTEGER
);

CREATE TABLE ModeloDocumentoFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE NotaFiscalEntrada (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	Fornecedor INTEGER
);

CREATE TABLE ParametroInterno (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	NomeParametro TEXT,
	Valor TEXT,
	FiltroEmpresa TEXT
);

CREATE TABLE SerieNotaFiscal (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT,
	ConfiguracaoNotaFiscal INTEGER,
	Serie TEXT,
	EntradaSaida TEXT,
	ProximoNumero INTEGER
);

CREATE TABLE SituacaoTributaria (
	AutoId INTEGER PRIMARY KEY,
	TelosRgDt TEXT,
	TelosRgUs TEXT
);

CREATE TABLE TipoDocumento (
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
	TipoDocCP INTEGER,
	TipoDocumentoEF INTEGER,
	SituacaoTributariaA INTEGER,
	SituacaoTributariaTabB INTEGER,
	SituacaoTributariaIPI INTEGER
);
