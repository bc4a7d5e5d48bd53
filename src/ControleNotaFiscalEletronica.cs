using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using Telos.Server;
using Telos.Server.Control;
using Telos.Server.Persistence;
using PelsaZa.OfficeManager;
using PelsaZa.OfficeManager.ControleGn;
namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	public abstract class ControleNotaFiscalEletronica : TelosControlSv
	{
		private const string VERSAO_XML = "1.0";
		private readonly string ARQUIVO_ELETRONICO;
		protected XmlDocument xmlNFe;
		protected abstract ControleItemNotaFiscalEletronica Itens { get; }
		/// <summary>
		/// Base de Cálculo do ICMS
		/// </summary>
		protected abstract decimal BaseCalculoICMS { get; }
		/// <summary>
		/// Base de Cálculo de Substituição Tributária
		/// </summary>
		protected abstract decimal BaseCalculoICMSSubstituiçãoTributaria { get; }
		/// <summary>
		/// Número do cliente no SUFRAMA
		/// </summary>
		protected abstract string ClienteSUFRAMA { get; }
		/// <summary>
		/// Código Numérico do Municipio do Gerador do ICMS
		/// </summary>
		protected abstract string CodigoMunicipioGeradorICMS { get; }
		/// <summary>
		/// Indica se o emitente é conjugado
		/// </summary>
		protected abstract bool Conjugada { get; }
		/// <summary>
		/// Data de Emissão da nota
		/// </summary>
		protected abstract DateTime DataEmissao { get; }
		/// <summary>
		/// Data de entrada/saída da nota
		/// </summary>
		protected abstract DateTime DataEntradaSaida { get; }
		/// <summary>
		/// Código Fiscal da Natureza da Operação
		/// </summary>
		protected abstract string DescricaoNaturezaOperacao { get; }
		/// <summary>
		/// Bairro, distrito, povoado do destinatário
		/// </summary>
		protected abstract string DestinatarioBairro { get; }
		/// <summary>
		/// CEP do destinatário
		/// </summary>
		protected abstract string DestinatarioCEP { get; }
		/// <summary>
		/// CNPJ do destinatário
		/// </summary>
		protected abstract string DestinatarioCNPJ { get; }
		/// <summary>
		/// Complemento do endereço do destinatário
		/// </summary>
		protected abstract string DestinatarioComplemento { get; }
		/// <summary>
		/// CPF do destinatário
		/// </summary>
		protected abstract string DestinatarioCPF { get; }
		/// <summary>
		/// Inscrição Estadual do Destinatario
		/// </summary>
		protected abstract string DestinatarioInscricaoEstadual { get; }
		/// <summary>
		/// Logradouro do destinatário
		/// </summary>
		protected abstract string DestinatarioLogradouro { get; }
		/// <summary>
		/// Código IBGE do município do destinatário
		/// </summary>
		protected abstract string DestinatarioMunicipioCodigoIBGE { get; }
		/// <summary>
		/// Nome do município do destinatário
		/// </summary>
		protected abstract string DestinatarioMunicipioNome { get; }
		/// <summary>
		/// Nome/Razão Social do destinatário
		/// </summary>
		protected abstract string DestinatarioNomeRazaoSocial { get; }
		/// <summary>
		/// Número do endereço do destinatário
		/// </summary>
		protected abstract string DestinatarioNumero { get; }
		/// <summary>
		/// Codigo Bacen do país do destinatário
		/// </summary>
		protected abstract string DestinatarioPaisCodigoBACEN { get; }
		/// <summary>
		/// Nome do país do destinatário
		/// </summary>
		protected abstract string DestinatarioPaisNome { get; }
		/// <summary>
		/// Telefone de contato do destinatário
		/// </summary>
		protected abstract string DestinatarioTelefone { get; }
		/// <summary>
		/// Unidade de Federação do endereço do destinatário
		/// </summary>
		protected abstract string DestinatarioUF { get; }
		/// <summary>
		/// A lista de Duplicatas da NFe
		/// </summary>
		protected abstract ControleNotaFiscalEletronicaDuplicata Duplicata { get; }
		/// <summary>
		/// Sigla da UF opcional para informar local de embarque, no caso de exportação
		/// </summary>
		protected abstract string EmbarqueUF { get; }
		/// <summary>
		/// Descrição do Local de Embarque, no caso de exportação
		/// </summary>
		protected abstract string EmbarqueLocal { get; }
		/// <summary>
		/// Bairro, distrito, povoado do emitente
		/// </summary>
		protected abstract string EmitenteBairro { get; }
		/// <summary>
		/// CEP do emitente
		/// </summary>
		protected abstract string EmitenteCEP { get; }
		/// <summary>
		/// CNPJ do emitente
		/// </summary>
		protected abstract string EmitenteCNPJ { get; }
		/// <summary>
		/// Código UF do Emitente
		/// </summary>
		protected abstract string EmitenteCodigoUF { get; }
		/// <summary>
		/// Complemento do endereço do emitente
		/// </summary>
		protected abstract string EmitenteComplemento { get; }
		/// <summary>
		/// Inscrição Estadual do Emitente
		/// </summary>
		protected abstract string EmitenteInscricaoEstadual { get; }
		/// <summary>
		/// IE do Subsittuito Tributário
		/// </summary>
		protected abstract string EmitenteInscricaoEstadualSubstitutoTributario { get; }
		/// <summary>
		/// Inscrição Municipal do Emitente
		/// </summary>
		protected abstract string EmitenteInscricaoMunicipal { get; }
		/// <summary>
		/// CNAE Fiscal
		/// </summary>
		protected abstract string EmitenteCNAE { get; }
		protected abstract string EmitenteLogradouro { get; }
		/// <summary>
		/// Nome do município do emitente
		/// </summary>
		protected abstract string EmitenteMunicipioNome { get; }
		/// <summary>
		/// Nome Fantasia do Emitente
		/// </summary>
		protected abstract string EmitenteNomeFantasia { get; }
		/// <summary>
		/// Número do endereço do Emitente
		/// </summary>
		protected abstract string EmitenteNumero { get; }
		/// <summary>
		/// Codigo Bacen do país do emitente
		/// </summary>
		protected abstract string EmitentePaisCodigoBACEN { get; }
		/// <summary>
		/// Nome do país do emitente
		/// </summary>
		protected abstract string EmitentePaisNome { get; }
		/// <summary>
		/// Razão Social do emitente
		/// </summary>
		protected abstract string EmitenteRazaoSocial { get; }
		/// <summary>
		/// Telefone de contato do emitente
		/// </summary>
		protected abstract string EmitenteTelefone { get; }
		/// <summary>
		/// Unidade de Federação do endereço do emitente
		/// </summary>
		protected abstract string EmitenteUF { get; }
		/// <summary>
		/// O bairro do endereço de entrega
		/// </summary>
		protected abstract string EnderecoBairro { get; }
		/// <summary>
		/// O complemento do endereço de entrega
		/// </summary>
		protected abstract string EnderecoComplemento { get; }
		/// <summary>
		/// Indica se o endereço de entrega é diferente do endereço do destinatário
		/// </summary>
		protected abstract bool EnderecoEntregaDiferenteEnderecoDestinatario { get; }
		/// <summary>
		/// O Logradouro do endereço de entrega
		/// </summary>
		protected abstract string EnderecoLogradouro { get; }
		/// <summary>
		/// O código ibge do município do endereço de entrega
		/// </summary>
		protected abstract string EnderecoMunicipioCodigoIBGE { get; }
		/// <summary>
		/// O nome do município do endereço de entrega
		/// </summary>
		protected abstract string EnderecoMunicipioNome { get; }
		/// <summary>
		/// O número do endereço de entrega
		/// </summary>
		protected abstract string EnderecoNumero { get; }
		/// <summary>
		/// A UF do endereço de entrega
		/// </summary>
		protected abstract string EnderecoUF { get; }
		/// <summary>
		/// Finalidade da nota
		/// </summary>
		protected abstract string FinalidadeEmissao { get; }
		/// <summary>
		/// Forma da Emissão da nota
		/// </summary>
		protected abstract string FormaEmissao { get; set; }
		/// <summary>
		/// Formato como pagamento para a nota
		/// </summary>
		protected abstract string FormaPagamento { get; }
		/// <summary>
		/// Formato da impessão do DANFE
		/// </summary>
		protected abstract string FormatoImpressaoDANFE { get; }
		/// <summary>
		/// Indica a Identificação do Ambiente
		/// </summary>
		protected abstract string IdentificacaoAmbiente { get; }
		/// <summary>
		/// Informações Adicionais de Interesse do Contribuinte
		/// </summary>
		protected abstract string InformacoesAdicionaisContribuinte { get; }
		/// <summary>
		/// Indica o modelo da nota
		/// </summary>
		protected abstract string Modelo { get; }
		/// <summary>
		/// Valor do Despadas do Motorista
		/// </summary>
		protected abstract bool Motorista { get; }
		/// <summary>
		/// Lista das Notas Fiscais referenciadas
		/// </summary>
		protected abstract ControleNotaFiscalEletronicaReferencia NotaFiscalReferencia { get; }
		/// <summary>
		/// Número da nota
		/// </summary>
		protected abstract int Numero { get; }
		/// <summary>
		/// A despesas acessórias
		/// </summary>
		protected abstract decimal OutrasDespesasAcessorias { get; }
		/// <summary>
		/// Indica se existe substituição da previdência social
		/// </summary>
		protected abstract bool RetencaoPrevidenciaSocial { get; }
		/// <summary>
		/// Base de cálculo da Retenção da Previdência Social
		/// </summary>
		protected abstract decimal RetencaoPrevidenciaSocialBaseCalculo { get; }
		/// <summary>
		/// O valor do substutito da previdência social
		/// </summary>
		protected abstract decimal RetencaoPrevidenciaSocialValor { get; }
		/// <summary>
		/// O número da série
		/// </summary>
		protected abstract string Serie { get; }
		/// <summary>
		/// Tipo da nota
		/// </summary>
		protected abstract string Tipo { get; }
		/// <summary>
		/// Detalha se exite ou não as informações de transportador
		/// </summary>
		protected abstract bool Transportador { get; }
		/// <summary>
		/// Bairro da Empreza de Transporte
		/// </summary>
		protected abstract string TransportadorBairro { get; }
		/// <summary>
		/// CNPJ da Empresa de Transporte
		/// </summary>
		protected abstract string TransportadorCNPJ { get; }
		/// <summary>
		/// Complemento do Endereço da Empresa de Transporte
		/// </summary>
		protected abstract string TransportadorComplemento { get; }
		/// <summary>
		/// CPF da Empreza de Transporte
		/// </summary>
		protected abstract string TransportadorCPF { get; }
		/// <summary>
		/// Inscrição Estadual da Empresa de Transporte
		/// </summary>
		protected abstract string TransportadorInscricaoEstadual { get; }
		protected abstract string TransportadorLogradouro { get; }
		/// <summary>
		/// Nome do município da empresa de transporte
		/// </summary>
		protected abstract string TransportadorMunicipioNome { get; }
		/// <summary>
		/// Nome/Razão Social do destinatário
		/// </summary>
		protected abstract string TransportadorNomeRazaoSocial { get; }
		/// <summary>
		/// Número do Endereço da empresa de transporte
		/// </summary>
		protected abstract string TransportadorNumero { get; }
		/// <summary>
		/// Unidade da Federação do Transportador
		/// </summary>
		protected abstract string TransportadorUF { get; }
		/// <summary>
		///  Indica a Modalidade do Frete para o Transporte
		/// </summary>
		protected abstract string TransporteModalidadeFrete { get; }
		/// <summary>
		/// Placa do Veículo para o transporte
		/// </summary>
		protected abstract string TransporteVeiculoPlaca { get; }
		/// <summary>
		/// Unidade de Federação do Veículo para o transporte
		/// </summary>
		protected abstract string TransporteVeiculoUF { get; }
		/// <summary>
		/// Espécies dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumeEspecie { get; }
		/// <summary>
		/// A marcas dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumeMarca { get; }
		/// <summary>
		/// Numeração dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumeNumeracao { get; }
		/// <summary>
		/// Peso líquido dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumePesoLiquido { get; }
		/// <summary>
		/// Peso bruto dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumePesoBruto { get; }
		/// <summary>
		/// Quantidades dos volumes do transporte
		/// </summary>
		protected abstract string TransporteVolumeQuantidade { get; }
		/// <summary>
		/// Valor do COFINS
		/// </summary>
		protected abstract decimal ValorCOFINS { get; }
		/// <summary>
		/// Valor do PIS
		/// </summary>
		protected abstract decimal ValorPIS { get; }
		/// <summary>
		/// O valor total
		/// </summary>
		protected abstract decimal ValorTotal { get; }
		/// <summary>
		/// Valor do Desconto
		/// </summary>
		protected abstract decimal ValorTotalDesconto { get; }
		/// <summary>
		/// Valor do Frete
		/// </summary>
		protected abstract decimal ValorTotalFrete { get; }
		/// <summary>
		/// Valor do ICMS
		/// </summary>
		protected abstract decimal ValorTotalICMS { get; }
		/// <summary>
		/// Valor do substituto do ICMS
		/// </summary>
		protected abstract decimal ValorTotalICMSSubstituicaoTributaria { get; }
		/// <summary>
		/// Valor do Imposto de Importação
		/// </summary>
		protected abstract decimal ValorTotalImpostoImportação { get; }
		/// <summary>
		/// Valor do IPI
		/// </summary>
		protected abstract decimal ValorTotalIPI { get; }
		/// <summary>
		/// Valor Total dos Produtos
		/// </summary>
		protected abstract decimal ValorTotalProdutos { get; }
		/// <summary>
		/// Valor Total do Seguro
		/// </summary>
		protected abstract decimal ValorTotalSeguro { get; }
		/// <summary>
		/// Valor Total de Serviços
		/// </summary>
		protected abstract decimal ValorTotalServicos { get; }
		/// <summary>
		/// Versão do processo de emissão
		/// </summary>
		protected abstract string VersaoProcessoEmissao { get; }
		/// <summary>
		/// Grava a chave de acesso da NFe
		/// </summary>
		/// <param name="chave">A chave de acesso</param>
		protected abstract void SalvarChaveAcessoNFe(string chave);
		/// <summary>
		/// Holds -1 until GerarDigitoVerificador runs; ide reads DigitoVerificador for cDV, so
		/// infNFE must compute the key before it builds ide, or cDV would be written as "-1".
		/// </summary>
		private int _digitoVerificador = -1;
		/// <summary>
		/// Construtor da Classe
		/// </summary>
		/// <param name="tpb">Manipulador da Persistência</param>
		protected ControleNotaFiscalEletronica(TelosPersistenceBroker tpb): base(tpb)
		{
			// Files are written under the application's Bin/ArquivoEletronico folder, which must
			// already exist, since Gerar does not create it.
			ARQUIVO_ELETRONICO = string.Format("{0}Bin/ArquivoEletronico/", base.Thread.Session.Application.FullAppPath);
		}
		#region Implementação das Regras de Negócio para a Construção da Nota Fiscal
		#region Campos Auxiliares
		/// <summary>
		/// O digito verificador da chave de acesso da NFe.
		/// </summary>
		private string DigitoVerificador
		{
			// Returns "-1" while no digit has been computed.
			get{ return _digitoVerificador.ToString(); }
		}
		/// <summary>
		/// Indica o processo de emissão
		/// </summary>
		private string ProcessoEmissao
		{
			// Emission process is always "0".
			get{ return "0"; }
		}
		#endregion
		#region Métodos para Auxiliares para a Construção e Geração da NFe
		/// <summary>
		/// Implementa o cálculo de geração do dígito verificador da chave de acesso da NFe.
		/// </summary>
		/// <param name="chaveAcesso">Parte da chave que será calculado o dígito</param>
		private void GerarDigitoVerificador(string chaveAcesso)
		{
			int somaPonderada=0;
			int peso = 4;
			foreach(char c in chaveAcesso)
			{
				// Each character is parsed as a decimal digit, so the key must hold only digits; a
				// letter or a separator in any part makes Convert.ToInt32 throw. Weights run 4, 3,
				// 2, then 9 down to 2 and repeat, applied from the leftmost character.
				somaPonderada += Convert.ToInt32(c.ToString()) * peso;
				peso--;
				// Weight 1 is never used: reaching it wraps straight back to 9, so the cycle after
				// the first three characters is 9,8,7,6,5,4,3,2.
				if(peso == 1)
					peso = 9;
			}
			// Modulo 11 check digit. Example: a weighted sum of 100 gives 100 % 11 = 1, so the
			// digit is 0; a sum of 105 gives 105 % 11 = 6, so the digit is 11 - 6 = 5.
			int resto = somaPonderada % 11;
			_digitoVerificador = 0;
			// Remainders 0 and 1 both give digit 0, which keeps the result a single digit in the
			// range 0 to 9.
			if(resto >= 2)
			{
				_digitoVerificador = 11 - resto;
			}
		}
		/// <summary>
		/// Formatador de valores
		/// </summary>
		/// <param name="valor">O menor de duas unidades monetárias</param>
		/// <param name="casasDecimais">O número de casas decimais</param>
		/// <returns></returns>
		public static string FormatarValor(decimal valor, int casasDecimais)
		{
			// Builds a pattern such as "0.00" for two places or "0" for none. The number is
			// rounded to that many places.
			string format="0";
			if(casasDecimais>0)
				format="0.";
			for(int i=0;i<casasDecimais;i++)
				format+="0";
			// ToString uses the current culture, and the comma is swapped for a point so "1234,5"
			// becomes "1234.50". With no group separator in the pattern, the result has no
			// thousands marks.
			return valor.ToString(format).Replace(',','.');
		}
		/// <summary>
		/// Formatador de valores que utiliza duas casas decimais
		/// </summary>
		/// <param name="valor">O menor de duas unidades monetárias</param>
		/// <returns></returns>
		public static string FormatarValor(decimal valor)
		{
			return FormatarValor(valor, 2);
		}
		#endregion
		#region Métodos Conforme Layout NFe
		/// <summary>
		/// Grupo das informações da NFe.
		/// </summary>
		/// <returns></returns>
		/// <list type="">
		///		<listheader>
		///			<term>Campo</term>
		///			<description>Valor</description>
		///		</listheader>
		///		<item>
		///			<term>chave da NFe</term>
		///			<description>Chave de acesso da NFe (v2.00)</description>
		///			<description>Precedida do literal “NFe” e com informação de 
		///			Tipo. <see langword=" de"/> Dado: Caractere (4) / Preenchimento:“NFe” + Chave de 
		///			Acesso / Validação: literal “NFe” + 44 dígitos numéricos válidos Observações: 
		///			Campo ID v2.00 da TAG “infNFe”</description>
		///		</item>
		///		<item>
		///			<term>versão do leiaute</term>
		///			<description>Versão do leiaute (v2.00)
		///			Tipo. de Dado: Caractere (4)
		///			Preenchimento: “1.10” / Validação: valor tabelado.
		///			Observações: Campo versao v2.00 da TAG? “infNFe”
		///			</description>
		///		</item>
		/// </list>
		private XmlElement infNFE()
		{
			XmlElement xmlInfNFe = xmlNFe.CreateElement("infNFe");
			XmlAttribute nfeVersao = xmlNFe.CreateAttribute("versao");
			nfeVersao.Value = "1.10";
			// Capacity and maximum capacity are both 44, so the appended parts plus the check
			// digit must fit in 44 characters; anything longer makes Append throw
			// ArgumentOutOfRangeException. The lengths of the UF code, CNPJ and model are taken as
			// given and are not padded here.
			StringBuilder chaveAcesso = new StringBuilder(44,44);
			chaveAcesso.Append(EmitenteCodigoUF);
			// Year and month of issue in two digits each, so an issue date in March 2009
			// contributes "0903".
			chaveAcesso.Append(DataEmissao.ToString("yyMM"));
			chaveAcesso.Append(EmitenteCNPJ);
			chaveAcesso.Append(Modelo);
			// The series is left-padded with zeros to three characters before it goes into the
			// key.
			chaveAcesso.Append(ManipuladorString.InsereZeroEsquerda(Serie,3));
			// The number is padded to nine digits, so 123 becomes "000000123". The same nine-digit
			// string is appended twice, once as the number and once as the numeric code, and ide
			// writes it again as cNF so the two agree.
			string numeroNota = Numero.ToString("000000000");
			chaveAcesso.Append(numeroNota);
			chaveAcesso.Append(numeroNota);
			// The digit is computed over the 43 characters built so far and appended as the 44th.
			GerarDigitoVerificador(chaveAcesso.ToString());
			chaveAcesso.Append(DigitoVerificador);
			//Id da Tag InfNFe
			XmlAttribute nfeID = xmlNFe.CreateAttribute("Id");
			// The Id attribute is the literal "NFe" followed by the 44-character key.
			nfeID.Value = "NFe"+chaveAcesso.ToString();
			//Atualiza o ware com a chave de acesso para emissão da NFe
			this.SalvarChaveAcessoNFe(nfeID.Value);
			//Adiciona atributos para a tag infNFe
			xmlInfNFe.Attributes.Append(nfeVersao);
			xmlInfNFe.Attributes.Append(nfeID);
			//Adiciona grupos de informações ao contéiner do infNFe
			xmlInfNFe.AppendChild(ide());
			xmlInfNFe.AppendChild(emit());
			xmlInfNFe.AppendChild(dest());
			if(EnderecoEntregaDiferenteEnderecoDestinatario)
			{
				xmlInfNFe.AppendChild(entrega());
			}
			// Itens works as a cursor: every det element is written for the current item before
			// the cursor moves on, and nothing here resets it, so a second call to Gerar on the
			// same instance depends on how Itens starts again.
			while(Itens.TemMaisItens)
			{
				xmlInfNFe.AppendChild(Itens.det());
				Itens.ProximoItem();
			}
			xmlInfNFe.AppendChild(total());
			xmlInfNFe.AppendChild(transp());
			// The billing group is written only when there is a Duplicata list; a non-null list
			// with no items still produces an empty cobr element.
			if(Duplicata != null)
				xmlInfNFe.AppendChild(cobr());
			// Notes and export groups are optional; export needs both the location and the UF to
			// be filled. Trim throws if either property returns null.
			if(InformacoesAdicionaisContribuinte.Trim() != String.Empty)
				xmlInfNFe.AppendChild(infAdic());
			if(EmbarqueLocal.Trim() != String.Empty && EmbarqueUF.Trim() != String.Empty)
				xmlInfNFe.AppendChild(exporta());
			return xmlInfNFe;
		}//Fim Método InfNFe
		/// <summary>
		/// Grupo das informações da Identificação da NFe.
		/// </summary>
		/// <returns></returns>
		/// <list type="">
		///		<listheader>
		///			<term>Campo</term>
		///			<description>Valor</description>
		///		</listheader>
		///		<item>
		///			<term>Código da UF do Emitente</term>
		///			<description>Código da UF do emitente do Documento Fiscal. Utilizar a Tabela
		///			do IBGE (Habitante por Unidade Federada).
		///			Tipo de Dado: Numérico
		///			Ocorrência: 1-1
		///			Tamanho: 2 dígitos
		///			Máscara: 99
		///			Domínio: 11-RO, 12-AC, 13-AM, 14-RR, 15-PA, 16-AP,
		///			17-TO, 21-MA, 22-PI, 23-CE, 24-RN, 25-PB, 26-PE, 27-AL,
		///			28-MG, 31-MG, 32-ES, 33-RJ, 35-SP, 41-PR, 42-SC, 43-RS,
		///			50-MS, 51-MT, 52-GO, 53-DF.
		///			Ex.: 35
		///			Preenchimento: Campo a ser gerado pelo aplicativo do
		///			contribuinte
		///			Validação: Campo facultado à aplicação do fisco. Não
		///			ocorrendo o preenchimento, assumir-se-á o mesmo valor
		///			do Código da UF da chave de acesso.
		///			Validação: Deve corresponder a uma UF válida
		///			</description>
		///		</item>
		/// </list>
		private XmlElement ide()
		{
			XmlElement xmlIde = xmlNFe.CreateElement("ide");
			XmlElement eleCodigoUF = xmlNFe.CreateElement("cUF");
			eleCodigoUF.InnerText = this.EmitenteCodigoUF;
			XmlElement eleCodigoNF = xmlNFe.CreateElement("cNF");
			eleCodigoNF.InnerText = this.Numero.ToString("000000000");
			// Accents are removed and the text is cut to 60 characters. Trimming happens before
			// the cut, so trailing spaces do not use up the limit.
			string descricaoNatureza = ManipuladorString.RemoverAcentuacao(this.DescricaoNaturezaOperacao).Trim();
			if(descricaoNatureza.Length > 60)
				descricaoNatureza = descricaoNatureza.Substring(0,60);
			XmlElement eleNaturezaOperacao = xmlNFe.CreateElement("natOp");
			eleNaturezaOperacao.InnerText = descricaoNatureza;
			XmlElement eleIndicadorPagamento = xmlNFe.CreateElement("indPag");
			eleIndicadorPagamento.InnerText = this.FormaPagamento;
			XmlElement eleModelo = xmlNFe.CreateElement("mod");
			eleModelo.InnerText = this.Modelo;
			XmlElement eleSerie = xmlNFe.CreateElement("serie");
			eleSerie.InnerText = Serie;
			XmlElement eleNumero = xmlNFe.CreateElement("nNF");
			// nNF carries the number without padding, unlike cNF and the key, which use nine
			// digits.
			eleNumero.InnerText = Numero.ToString();
			XmlElement eleDataEmissao = xmlNFe.CreateElement("dEmi");
			eleDataEmissao.InnerText = DataEmissao.ToString("yyyy-MM-dd");
			XmlElement eleDataEntradaSaida = xmlNFe.CreateElement("dSaiEnt");
			eleDataEntradaSaida.InnerText = DataEntradaSaida.ToString("yyyy-MM-dd");
			XmlElement eleTipo = xmlNFe.CreateElement("tpNF");
			eleTipo.InnerText = Tipo;
			XmlElement eleCodigoMunicipioFG = xmlNFe.CreateElement("cMunFG");
			eleCodigoMunicipioFG.InnerText = this.CodigoMunicipioGeradorICMS;
			xmlIde.AppendChild(eleCodigoUF);
			xmlIde.AppendChild(eleCodigoNF);
			xmlIde.AppendChild(eleNaturezaOperacao);
			xmlIde.AppendChild(eleIndicadorPagamento);
			xmlIde.AppendChild(eleModelo);
			xmlIde.AppendChild(eleSerie);
			xmlIde.AppendChild(eleNumero);
			xmlIde.AppendChild(eleDataEmissao);
			// DateTime.MinValue means that no entry or exit date was given, and then dSaiEnt is
			// left out.
			if(DataEntradaSaida != DateTime.MinValue)
				xmlIde.AppendChild(eleDataEntradaSaida);
			xmlIde.AppendChild(eleTipo);
			xmlIde.AppendChild(eleCodigoMunicipioFG);
			// References come inside ide, after cMunFG and before tpImp, keeping the layout order.
			if(NotaFiscalReferencia != null)
				xmlIde.AppendChild(NFref());
			XmlElement eleFormatoImpressao = xmlNFe.CreateElement("tpImp");
			eleFormatoImpressao.InnerText = this.FormatoImpressaoDANFE;
			XmlElement eleFormaEmissao = xmlNFe.CreateElement("tpEmis");
			eleFormaEmissao.InnerText = this.FormaEmissao;
			XmlElement eleDigitoVerificador = xmlNFe.CreateElement("cDV");
			eleDigitoVerificador.InnerText = this.DigitoVerificador;
			XmlElement eleAmbiente = xmlNFe.CreateElement("tpAmb");
			eleAmbiente.InnerText = this.IdentificacaoAmbiente;
			XmlElement eleFinalidade = xmlNFe.CreateElement("finNFe");
			eleFinalidade.InnerText = this.FinalidadeEmissao;
			XmlElement eleProcesso = xmlNFe.CreateElement("procEmi");
			eleProcesso.InnerText = this.ProcessoEmissao;
			string versaoAplicativo = this.VersaoProcessoEmissao;
			// The application version is cut to 20 characters.
			if(versaoAplicativo.Length >20)
				versaoAplicativo = versaoAplicativo.Substring(0,20);
			XmlElement eleVersao = xmlNFe.CreateElement("verProc");
			eleVersao.InnerText = versaoAplicativo;
			xmlIde.AppendChild(eleFormatoImpressao);
			xmlIde.AppendChild(eleFormaEmissao);
			xmlIde.AppendChild(eleDigitoVerificador);
			xmlIde.AppendChild(eleAmbiente);
			xmlIde.AppendChild(eleFinalidade);
			xmlIde.AppendChild(eleProcesso);
			xmlIde.AppendChild(eleVersao);
			return xmlIde;
		}//Fim método ide
		private XmlElement NFref()
		{
			XmlElement xmlNFRef = xmlNFe.CreateElement("NFref");
			// NotaFiscalReferencia is consumed as a cursor; each item becomes refNFe when it has
			// an access key and refNF otherwise.
			while(NotaFiscalReferencia.TemMaisItens())
			{
				// An access key of String.Empty selects the refNF form; a null key is taken as
				// present, and null is written as refNFe.
				if(NotaFiscalReferencia.ChaveAcessoNFe != String.Empty)
				{
					XmlElement eleRefNFe = xmlNFe.CreateElement("refNFe");
					eleRefNFe.InnerText= NotaFiscalReferencia.ChaveAcessoNFe;
					xmlNFRef.AppendChild(eleRefNFe);
				}
				else
				{
					xmlNFRef.AppendChild(refNF());
				}
				NotaFiscalReferencia.ProximoItem();
			}
			return xmlNFRef;
		}
		private XmlElement refNF()
		{
			XmlElement xmlRefNF = xmlNFe.CreateElement("refNF");
			XmlElement eleCodigoUF = xmlNFe.CreateElement("cUF");
			eleCodigoUF.InnerText = NotaFiscalReferencia.EmitenteCodigoUF;
			XmlElement eleAAMM = xmlNFe.CreateElement("AAMM");
			// AAMM is the two-digit year followed by the two-digit month, the same form the access
			// key uses.
			eleAAMM.InnerText = NotaFiscalReferencia.DataEmissao.ToString("yyMM");
			XmlElement eleCNPJ = xmlNFe.CreateElement("CNPJ");
			eleCNPJ.InnerText = NotaFiscalReferencia.EmitenteCNPJ;
			XmlElement eleModelo = xmlNFe.CreateElement("mod");
			eleModelo.InnerText = NotaFiscalReferencia.Modelo;
			XmlElement eleSerie = xmlNFe.CreateElement("serie");
			eleSerie.InnerText = NotaFiscalReferencia.Serie;
			XmlElement eleNumero = xmlNFe.CreateElement("nNF");
			eleNumero.InnerText = NotaFiscalReferencia.Numero.ToString();
			xmlRefNF.AppendChild(eleCodigoUF);
			xmlRefNF.AppendChild(eleAAMM);
			xmlRefNF.AppendChild(eleCNPJ);
			xmlRefNF.AppendChild(eleModelo);
			xmlRefNF.AppendChild(eleSerie);
			xmlRefNF.AppendChild(eleNumero);
			return xmlRefNF;

		}//fim método refNF
		private XmlElement emit()
		{
			XmlElement xmlEmit = xmlNFe.CreateElement("emit");
			XmlElement eleCNPJ = xmlNFe.CreateElement("CNPJ");
			eleCNPJ.InnerText = this.EmitenteCNPJ;
			string emitenteRazaoSocial = ManipuladorString.RemoverAcentuacao(this.EmitenteRazaoSocial).Trim();
			if(emitenteRazaoSocial.Length > 60)
				emitenteRazaoSocial = emitenteRazaoSocial.Substring(0,60);
			XmlElement eleRazao = xmlNFe.CreateElement("xNome");
			eleRazao.InnerText = emitenteRazaoSocial;
			xmlEmit.AppendChild(eleCNPJ);
			xmlEmit.AppendChild(eleRazao);
			string emitenteNomeFantasia = ManipuladorString.RemoverAcentuacao(this.EmitenteNomeFantasia).Trim();
			if(emitenteNomeFantasia !=string.Empty)
			{
				if(emitenteNomeFantasia.Length > 60)
					emitenteNomeFantasia = emitenteNomeFantasia.Substring(0,60);
				XmlElement eleXFant = xmlNFe.CreateElement("xFant");
				eleXFant.InnerText = emitenteNomeFantasia;
				xmlEmit.AppendChild(eleXFant);
			}
			xmlEmit.AppendChild(enderEmit());
			XmlElement eleIE = xmlNFe.CreateElement("IE");
			// Formatting characters are removed from the state registration before it is written.
			eleIE.InnerText = ManipuladorString.RetornaTextoSemFormatacao(this.EmitenteInscricaoEstadual);
			xmlEmit.AppendChild(eleIE);
			XmlElement eleIESTColigada = xmlNFe.CreateElement("IEST");
			// IEST is required only when there is ICMS tax substitution, and building stops with
			// an exception if the substitute's registration is empty.
			if(this.ValorTotalICMSSubstituicaoTributaria > 0)
			{
				string ieEstado = ManipuladorString.RetornaTextoSemFormatacao(this.EmitenteInscricaoEstadualSubstitutoTributario);
				if(ieEstado == String.Empty)
					throw new Exception("Inscrição Estadual do Substituto Tributário não cadastrado");
				eleIESTColigada.InnerText = ieEstado;
				xmlEmit.AppendChild(eleIESTColigada);
			}
			XmlElement eleIM = xmlNFe.CreateElement("IM");
			XmlElement eleCNAE = xmlNFe.CreateElement("CNAE");
			// For a conjugated issuer, both the municipal registration and the CNAE are required;
			// if either is empty, building stops with an exception.
			if(this.Conjugada)
			{
				string inscricaoMunicipal = this.EmitenteInscricaoMunicipal;
				if(inscricaoMunicipal == String.Empty)
					throw new Exception("Inscrição Municipal não cadastrado");
				eleIM.InnerText = inscricaoMunicipal;
				xmlEmit.AppendChild(eleIM);
				string cnae = this.EmitenteCNAE;
				if(cnae == String.Empty)
					throw new Exception("CNAE não cadastrado");
				eleCNAE.InnerText = cnae;
				xmlEmit.AppendChild(eleCNAE);
			}
			return xmlEmit;
		}
		private XmlElement enderEmit()
		{
			return Endereco(
				"enderEmit", 
				EmitenteLogradouro, 
				EmitenteNumero, 
				EmitenteComplemento, 
				EmitenteBairro, 
				CodigoMunicipioGeradorICMS, 
				EmitenteMunicipioNome,
				EmitenteUF,
				EmitenteCEP,
				EmitentePaisCodigoBACEN,
				EmitentePaisNome,
				EmitenteTelefone);
		}//Fim Método enderEmit
		private XmlElement dest()
		{
			XmlElement xmlDest = xmlNFe.CreateElement("dest");
			string cNPJdo = this.DestinatarioCNPJ;
			// A foreign recipient with UF "EX" always gets a CNPJ element, even an empty one. Any
			// other recipient without a CNPJ is written with a CPF.
			if(cNPJdo != string.Empty || this.DestinatarioUF == "EX")
			{
				XmlElement eleCNPJdo = xmlNFe.CreateElement("CNPJ");
				eleCNPJdo.InnerText = cNPJdo;
				xmlDest.AppendChild(eleCNPJdo);
			}
			else
			{
				XmlElement eleCPF = xmlNFe.CreateElement("CPF");
				eleCPF.InnerText = this.DestinatarioCPF;
				xmlDest.AppendChild(eleCPF);
			}
			string nomeDestinatario = ManipuladorString.RemoverAcentuacao(this.DestinatarioNomeRazaoSocial).Trim();
			if(nomeDestinatario.Length > 60)
				nomeDestinatario = nomeDestinatario.Substring(0,60);
			XmlElement eleDest = xmlNFe.CreateElement("xNome");
			eleDest.InnerText = nomeDestinatario;
			xmlDest.AppendChild(eleDest);
			xmlDest.AppendChild(enderDest());
			XmlElement eleIE = xmlNFe.CreateElement("IE");
			eleIE.InnerText = ManipuladorString.RetornaTextoSemFormatacao(this.DestinatarioInscricaoEstadual);
			xmlDest.AppendChild(eleIE);
			string ISUF = this.ClienteSUFRAMA;
			if(ISUF != string.Empty)
			{
				XmlElement eleISUF = xmlNFe.CreateElement("ISUF");
				eleISUF.InnerText = ISUF;
				xmlDest.AppendChild(eleISUF);
			}
			return xmlDest;
		}//Fim Método dest
		private XmlElement enderDest()
		{
			return Endereco(
				"enderDest", this.DestinatarioLogradouro, 
				this.DestinatarioNumero, this.DestinatarioComplemento, 
				this.DestinatarioBairro, DestinatarioMunicipioCodigoIBGE,
				DestinatarioMunicipioNome, this.DestinatarioUF,
				DestinatarioCEP, DestinatarioPaisCodigoBACEN, DestinatarioPaisNome, DestinatarioTelefone);
		}
		private XmlElement entrega()
		{
			XmlElement entrega =
				Endereco("entrega", EnderecoLogradouro, EnderecoNumero, 
				EnderecoComplemento, EnderecoBairro, 
				EnderecoMunicipioCodigoIBGE, 
				EnderecoMunicipioNome, EnderecoUF, 
				string.Empty, string.Empty, string.Empty, string.Empty, true);
			XmlElement cgcCpf = xmlNFe.CreateElement("CNPJ");
			string dstCNPJ = DestinatarioCNPJ;
			if (dstCNPJ != string.Empty)
			{
				cgcCpf.InnerText = dstCNPJ;
			}
			else
			{
				// Here the CPF is left-padded to 14 characters and still written in a CNPJ
				// element.
				cgcCpf.InnerText = ManipuladorString.InsereZeroEsquerda(DestinatarioCPF, 14);
			}
			// The identifier has to be the first child of entrega, ahead of the address fields.
			entrega.InsertBefore(cgcCpf, entrega.FirstChild);
			return entrega;
		}//Fim Método entrega
		private XmlElement total()
		{
			XmlElement xmlTotal = xmlNFe.CreateElement("total");
			xmlTotal.AppendChild(ICMSTot());
			if(this.RetencaoPrevidenciaSocial)
				xmlTotal.AppendChild(retTrib());
			return xmlTotal;
		}//Fim Método total
		private XmlElement ICMSTot()
		{
			XmlElement eleICMSTot = xmlNFe.CreateElement("ICMSTot");
			XmlElement eleBaseCalculo = xmlNFe.CreateElement("vBC");
			eleBaseCalculo.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoICMS);
			XmlElement eleValorICMS = xmlNFe.CreateElement("vICMS");
			eleValorICMS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalICMS);
			XmlElement eleBaseCalculoICMSSubstituicao = xmlNFe.CreateElement("vBCST");
			eleBaseCalculoICMSSubstituicao.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoICMSSubstituiçãoTributaria);
			XmlElement eleValorICMSSubstituicaoTributaria = xmlNFe.CreateElement("vST");
			eleValorICMSSubstituicaoTributaria.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalICMSSubstituicaoTributaria);
			XmlElement eleValorProdutos = xmlNFe.CreateElement("vProd");
			// vProd includes the value of services as well as products.
			eleValorProdutos.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalProdutos+
				ValorTotalServicos);
			XmlElement eleValorFrete = xmlNFe.CreateElement("vFrete");
			eleValorFrete.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalFrete);
			XmlElement eleValorSeguro = xmlNFe.CreateElement("vSeg");
			eleValorSeguro.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalSeguro);
			XmlElement eleValorDesconto = xmlNFe.CreateElement("vDesc");
			eleValorDesconto.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalDesconto);
			XmlElement eleValorImportacao = xmlNFe.CreateElement("vII");
			eleValorImportacao.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalImpostoImportação);
			XmlElement eleValorIPI = xmlNFe.CreateElement("vIPI");
			eleValorIPI.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotalIPI);
			XmlElement eleValorPIS = xmlNFe.CreateElement("vPIS");
			eleValorPIS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorPIS);
			XmlElement eleValorCOFINS = xmlNFe.CreateElement("vCOFINS");
			eleValorCOFINS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorCOFINS);
			XmlElement eleValorOutrosDespesasAcessorias = xmlNFe.CreateElement("vOutro");
			eleValorOutrosDespesasAcessorias.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.OutrasDespesasAcessorias);
			XmlElement eleValorNatoFiscal = xmlNFe.CreateElement("vNF");
			eleValorNatoFiscal.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorTotal);
			eleICMSTot.AppendChild(eleBaseCalculo);
			eleICMSTot.AppendChild(eleValorICMS);
			eleICMSTot.AppendChild(eleBaseCalculoICMSSubstituicao);
			eleICMSTot.AppendChild(eleValorICMSSubstituicaoTributaria);
			eleICMSTot.AppendChild(eleValorProdutos);
			eleICMSTot.AppendChild(eleValorFrete);
			eleICMSTot.AppendChild(eleValorSeguro);
			eleICMSTot.AppendChild(eleValorDesconto);
			eleICMSTot.AppendChild(eleValorImportacao);
			eleICMSTot.AppendChild(eleValorIPI);
			eleICMSTot.AppendChild(eleValorPIS);
			eleICMSTot.AppendChild(eleValorCOFINS);
			eleICMSTot.AppendChild(eleValorOutrosDespesasAcessorias);
			eleICMSTot.AppendChild(eleValorNatoFiscal);
			return eleICMSTot;
		}//Fim Método iCMSTot
		private XmlElement retTrib()
		{
			XmlElement eleRetTrib = xmlNFe.CreateElement("retTrib");
			XmlElement eleBaseCalculo = xmlNFe.CreateElement("vBCRetPrev");
			eleBaseCalculo.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.RetencaoPrevidenciaSocialBaseCalculo);
			XmlElement eleValorPrev = xmlNFe.CreateElement("vRetPrev");
			eleValorPrev.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.RetencaoPrevidenciaSocialValor);
			eleRetTrib.AppendChild(eleBaseCalculo);
			eleRetTrib.AppendChild(eleValorPrev);
			return eleRetTrib;
		}//Fim Método retTrib
		private XmlElement transp()
		{
			XmlElement eleTransporte = xmlNFe.CreateElement("transp");
			XmlElement eleModFrete = xmlNFe.CreateElement("modFrete");
			eleModFrete.InnerText = this.TransporteModalidadeFrete;
			eleTransporte.AppendChild(eleModFrete);
			// The transporta group is written when there is either a transporter or a driver.
			if(this.Transportador || this.Motorista)
				eleTransporte.AppendChild(transporta());	//transporta
			// The vehicle group needs both a plate and a UF. Both are written in upper case.
			if(this.TransporteVeiculoPlaca != string.Empty && this.TransporteVeiculoUF != string.Empty)
				eleTransporte.AppendChild(veicTransp());	//veicTransp
			// The vol group is written if any one of the volume fields is filled; inside it, each
			// field is written only when it is not empty.
			if(this.TransporteVolumeEspecie != string.Empty || 
				this.TransporteVolumeMarca != string.Empty ||
				this.TransporteVolumeNumeracao != string.Empty ||
				this.TransporteVolumePesoBruto != string.Empty ||
				this.TransporteVolumePesoLiquido != string.Empty ||
				this.TransporteVolumeQuantidade != string.Empty)
				eleTransporte.AppendChild(vol());	//vol
			return eleTransporte;
		}//Fim Método transp
		private XmlElement transporta()
		{
			XmlElement eleTransporta = xmlNFe.CreateElement("transporta");
			string transportaCNPJ = this.TransportadorCNPJ;
			if(transportaCNPJ != string.Empty)
			{
				XmlElement eleCNPJTransporta = xmlNFe.CreateElement("CNPJ");
				eleCNPJTransporta.InnerText = transportaCNPJ;
				eleTransporta.AppendChild(eleCNPJTransporta);
			}
			else
			{
				XmlElement eleCPFTransporta = xmlNFe.CreateElement("CPF");
				eleCPFTransporta.InnerText = this.TransportadorCPF;
				eleTransporta.AppendChild(eleCPFTransporta);
			}
			string transportadorNomeRazaoSocial = ManipuladorString.RemoverAcentuacao(this.TransportadorNomeRazaoSocial).Trim();
			if(transportadorNomeRazaoSocial.Length > 60)
				transportadorNomeRazaoSocial = transportadorNomeRazaoSocial.Substring(0,60);
			XmlElement eleXNome = xmlNFe.CreateElement("xNome");
			eleXNome.InnerText = transportadorNomeRazaoSocial;
			eleTransporta.AppendChild(eleXNome);
			string ie = ManipuladorString.RetornaTextoSemFormatacao(this.TransportadorInscricaoEstadual);
			if(ie != string.Empty)
			{
				XmlElement eleIE = xmlNFe.CreateElement("IE");
				eleIE.InnerText = ie;
				eleTransporta.AppendChild(eleIE);
			}
			// Street, number, complement and district are joined with spaces into one xEnder,
			// which is cut to 60 characters after accents are removed.
			string transportadorEndereco = this.TransportadorLogradouro;
			if(this.TransportadorNumero != string.Empty)
				transportadorEndereco += string.Format(" {0}",this.TransportadorNumero);
			if(this.TransportadorComplemento != string.Empty)
				transportadorEndereco += string.Format(" {0}",this.TransportadorComplemento);
			if(this.TransportadorBairro != string.Empty)
				transportadorEndereco += string.Format(" {0}",this.TransportadorBairro);
			transportadorEndereco = ManipuladorString.RemoverAcentuacao(transportadorEndereco).Trim();
			if(transportadorEndereco.Length > 60)
				transportadorEndereco = transportadorEndereco.Substring(0,60);
			XmlElement eleEndereco = xmlNFe.CreateElement("xEnder");
			eleEndereco.InnerText = transportadorEndereco;
			XmlElement eleMunicipio = xmlNFe.CreateElement("xMun");
			eleMunicipio.InnerText = ManipuladorString.RemoverAcentuacao(this.TransportadorMunicipioNome).Trim();
			XmlElement eleUF= xmlNFe.CreateElement("UF");
			eleUF.InnerText = this.TransportadorUF;
			eleTransporta.AppendChild(eleEndereco);
			eleTransporta.AppendChild(eleMunicipio);
			eleTransporta.AppendChild(eleUF);
			return eleTransporta;
		}//Fim Método transporte
		private XmlElement veicTransp()
		{
			XmlElement eleVeiculoTransporte = xmlNFe.CreateElement("veicTransp");
			XmlElement elePlacaVeiculo = xmlNFe.CreateElement("placa");
			elePlacaVeiculo.InnerText = this.TransporteVeiculoPlaca.ToUpper();
			XmlElement eleUFVeiculo = xmlNFe.CreateElement("UF");
			eleUFVeiculo.InnerText = this.TransporteVeiculoUF.ToUpper();
			eleVeiculoTransporte.AppendChild(elePlacaVeiculo);
			eleVeiculoTransporte.AppendChild(eleUFVeiculo);
			return eleVeiculoTransporte;
		}//Fim Método veiculoTransporte
		private XmlElement vol()
		{
			XmlElement eleVolume = xmlNFe.CreateElement("vol");
			string volQuantidade = this.TransporteVolumeQuantidade;
			if(volQuantidade != string.Empty)
			{
				XmlElement eleQuantidade = xmlNFe.CreateElement("qVol");
				// The quantity is parsed with the current culture and written with no decimal
				// places. Text that is not a number throws FormatException.
				eleQuantidade.InnerText = ControleNotaFiscalEletronica.FormatarValor(Convert.ToDecimal(volQuantidade),0);
				eleVolume.AppendChild(eleQuantidade);
			}
			string volEspecie = ManipuladorString.RemoverAcentuacao(this.TransporteVolumeEspecie).Trim();
			if(volEspecie != string.Empty)
			{
				XmlElement eleEspecie = xmlNFe.CreateElement("esp");
				eleEspecie.InnerText = volEspecie;
				eleVolume.AppendChild(eleEspecie);
			}
			string volMarca = this.TransporteVolumeMarca.Trim();
			if(volMarca != string.Empty)
			{
				XmlElement eleMarca = xmlNFe.CreateElement("marca");
				eleMarca.InnerText = volMarca;
				eleVolume.AppendChild(eleMarca);
			}
			string volNumero = this.TransporteVolumeNumeracao;
			if(volNumero != string.Empty)
			{
				XmlElement eleNumero = xmlNFe.CreateElement("nVol");
				eleNumero.InnerText = volNumero;
				eleVolume.AppendChild(eleNumero);
			}
			string volPesoLiquido = this.TransporteVolumePesoLiquido;
			if(volPesoLiquido != string.Empty)
			{
				XmlElement elePesoLiquido = xmlNFe.CreateElement("pesoL");
				// The weight text is assumed to use "." for thousands and "," for decimals:
				// "1.234,5" becomes "1234.5".
				elePesoLiquido.InnerText = volPesoLiquido.Replace(".","").Replace(',','.');
				eleVolume.AppendChild(elePesoLiquido);
			}
			string volPesoBruto = this.TransporteVolumePesoBruto;
			if(volPesoBruto != string.Empty)
			{
				XmlElement elePesoBruto = xmlNFe.CreateElement("pesoB");
				elePesoBruto.InnerText = volPesoBruto.Replace(".","").Replace(',','.');
				eleVolume.AppendChild(elePesoBruto);
			}
			return eleVolume;
		}//Fim Método vol
		private XmlElement cobr()
		{
			XmlElement eleCobranca = xmlNFe.CreateElement("cobr");
			// Duplicata is consumed as a cursor; dup reads the current item each time the loop
			// runs.
			while(Duplicata.TemMaisItens())
			{
				eleCobranca.AppendChild(dup());
				Duplicata.ProximoItem();
			}
			return eleCobranca;
		}
		private XmlElement dup()
		{
			XmlElement eleDuplicata = xmlNFe.CreateElement("dup");
			XmlElement eleNumero = xmlNFe.CreateElement("nDup");
			eleNumero.InnerText = Duplicata.Numero;
			XmlElement eleDataVencimento = xmlNFe.CreateElement("dVenc");
			eleDataVencimento.InnerText = Duplicata.DataVencimento.ToString("yyyy-MM-dd");
			XmlElement eleValor = xmlNFe.CreateElement("vDup");
			eleValor.InnerText = ControleNotaFiscalEletronica.FormatarValor(Duplicata.Valor);
			eleDuplicata.AppendChild(eleNumero);
			eleDuplicata.AppendChild(eleDataVencimento);
			eleDuplicata.AppendChild(eleValor);
			return eleDuplicata;
		}
		private XmlElement infAdic()
		{
			XmlElement eleInfAdic = xmlNFe.CreateElement("infAdic");
			XmlElement elenfCpl = xmlNFe.CreateElement("infCpl");
			// The notes are cut to 5000 characters after accents are removed.
			elenfCpl.InnerText = ManipuladorString.ObterSubstring(ManipuladorString.RemoverAcentuacao(this.InformacoesAdicionaisContribuinte).Trim(),5000);
			eleInfAdic.AppendChild(elenfCpl);
			return eleInfAdic;
		}
		private XmlElement exporta()
		{
			XmlElement eleExporta = xmlNFe.CreateElement("exporta");
			XmlElement eleUFEmbarque = xmlNFe.CreateElement("UFEmbarq");
			eleUFEmbarque.InnerText = this.EmbarqueUF;
			eleExporta.AppendChild(eleUFEmbarque);
			XmlElement eleLocalEmbarque = xmlNFe.CreateElement("xLocEmbarq");
			// The place of shipment is cut to 60 characters; the UF is written as it is given.
			eleLocalEmbarque.InnerText = ManipuladorString.ObterSubstring(ManipuladorString.RemoverAcentuacao(this.EmbarqueLocal).Trim(),60);
			eleExporta.AppendChild(eleLocalEmbarque);
			return eleExporta;
		}
		private XmlElement Signature()
		{
			return xmlNFe.CreateElement("Signature");
		}
		#endregion
		#region Métodos Auxiliares Conforme Layout
		/// <summary>
		/// Abstrai o Grupao do endereço do emitente, destinatário e local de entrega
		/// </summary>
		/// <param name="logradouro">Logradouro</param>
		/// <param name="numero">Número</param>
		/// <param name="complemento">Complemento</param>
		/// <param name="bairro">Bairro</param>
		/// <param name="codigoIBGEMunicipio">Código IBGE do Município</param>
		/// <param name="nomeMunicipio">Nome do Município</param>
		/// <param name="UF">UF da Federação</param>
		/// <param name="CEP">CEP</param>
		/// <param name="codigoBACENPais">Código do BACEN do País</param>
		/// <param name="nomePais">Nome do País</param>
		/// <param name="telefone">Telefone</param>
		/// <returns></returns>
		private XmlElement Endereco(string tagGrupo, string logradouro, string numero, string complemento, string bairro, string codigoIBGEMunicipio, string nomeMunicipio, string UF, string CEP, string codigoBACENPais, string nomePais, string telefone)
		{
			return Endereco(tagGrupo, logradouro, numero, complemento, bairro, codigoIBGEMunicipio, nomeMunicipio, UF, CEP, codigoBACENPais, nomePais, telefone, false);
		}
		private XmlElement Endereco(string tagGrupo, string logradouro, string numero, string complemento, string bairro, string codigoIBGEMunicipio, string nomeMunicipio, string UF, string CEP, string codigoBACENPais, string nomePais, string telefone, bool entrega )
		{
			XmlElement eleEndereco = xmlNFe.CreateElement(tagGrupo);
			logradouro = ManipuladorString.RemoverAcentuacao(logradouro).Trim();
			if(logradouro.Length > 60)
				logradouro = logradouro.Substring(0,60);
			XmlElement eleLogradouro = xmlNFe.CreateElement("xLgr");
			eleLogradouro.InnerText = logradouro;
			XmlElement eleNumero = xmlNFe.CreateElement("nro");
			// nro is trimmed but keeps its accents and has no length limit.
			eleNumero.InnerText = numero.Trim();
			eleEndereco.AppendChild(eleLogradouro);
			eleEndereco.AppendChild(eleNumero);
			// The empty check happens before trimming, so a complement made only of spaces
			// produces an empty xCpl.
			if(complemento != string.Empty)
			{
				complemento = ManipuladorString.RemoverAcentuacao(complemento).Trim();
				if(complemento.Length > 60)
					complemento = complemento.Substring(0,60);
				XmlElement eleComplemento = xmlNFe.CreateElement("xCpl");
				eleComplemento.InnerText = complemento;
				eleEndereco.AppendChild(eleComplemento);
			}
			bairro = ManipuladorString.RemoverAcentuacao(bairro).Trim();
			if(bairro.Length > 60)
				bairro = bairro.Substring(0,60);
			XmlElement eleBairro = xmlNFe.CreateElement("xBairro");
			eleBairro.InnerText = bairro;
			XmlElement eleMunicipio = xmlNFe.CreateElement("cMun");
			eleMunicipio.InnerText = codigoIBGEMunicipio;
			nomeMunicipio = ManipuladorString.RemoverAcentuacao(nomeMunicipio).Trim();
			if(nomeMunicipio.Length > 60)
				nomeMunicipio = nomeMunicipio.Substring(0,60);
			XmlElement eleNomeMunicipio = xmlNFe.CreateElement("xMun");
			eleNomeMunicipio.InnerText = nomeMunicipio;
			XmlElement eleUFda = xmlNFe.CreateElement("UF");
			eleUFda.InnerText = UF;
			eleEndereco.AppendChild(eleBairro);
			eleEndereco.AppendChild(eleMunicipio);
			eleEndereco.AppendChild(eleNomeMunicipio);
			eleEndereco.AppendChild(eleUFda);
			// CEP, country code, country name and phone are written only when they are filled and
			// the group is not entrega.
			if(CEP != String.Empty && !entrega)
			{
				XmlElement eleCEP = xmlNFe.CreateElement("CEP");
				eleCEP.InnerText = CEP;
				eleEndereco.AppendChild(eleCEP);
			}
			string pais = codigoBACENPais;
			if(pais != String.Empty && !entrega)
			{
				XmlElement elecPais = xmlNFe.CreateElement("cPais");
				elecPais.InnerText = pais;
				eleEndereco.AppendChild(elecPais);
			}
			if(nomePais != String.Empty && !entrega)
			{
				nomePais = ManipuladorString.RemoverAcentuacao(nomePais).Trim();
				if(nomePais.Length > 60)
					nomePais = nomePais.Substring(0,60);
				XmlElement elenomePais = xmlNFe.CreateElement("xPais");
				elenomePais.InnerText = nomePais;
				eleEndereco.AppendChild(elenomePais);
			}
			if(telefone != String.Empty && !entrega)
			{
				XmlElement eleTelefone = xmlNFe.CreateElement("fone");
				eleTelefone.InnerText = telefone;
				eleEndereco.AppendChild(eleTelefone);
			}
			return eleEndereco;
		}
		#endregion
		#endregion
		#region Métodos de Interface
		/// <summary>
		/// Builds the whole document, writes it to disk and returns a table with "NomeArquivo"
		/// holding the file name without its path and "Arquivo" holding the XML text.
		/// </summary>
		public Hashtable Gerar()
		{
			xmlNFe = new XmlDocument();
			xmlNFe.PreserveWhitespace = false;
			// The declaration is written as version 1.0, UTF-8.
			xmlNFe.AppendChild(xmlNFe.CreateXmlDeclaration(VERSAO_XML, "utf-8", null));
			XmlElement eleNFe = xmlNFe.CreateElement("NFe");
			XmlAttribute nfeXmlns = xmlNFe.CreateAttribute("xmlns");
			// The namespace is set as a plain xmlns attribute, while the elements are created
			// without a namespace.
			nfeXmlns.Value = "http://www.portalfiscal.inf.br/nfe";
			eleNFe.Attributes.Append(nfeXmlns);
			eleNFe.AppendChild(infNFE());
			xmlNFe.AppendChild(eleNFe);
			// The file name is the current company, then the number, then the series, so issuing
			// the same number and series again for that company reuses the same file.
			string nomeArquivo = string.Format("{0}{1}-{2}-{3}.xml",ARQUIVO_ELETRONICO,Thread.Session.CustomValue["EmpresaCorrente"],Numero,Serie);
			// A file that already exists is deleted before it is written again.
			if(File.Exists(nomeArquivo))
				File.Delete(nomeArquivo);
			XmlTextWriter escrever = new XmlTextWriter(nomeArquivo,Encoding.UTF8);
			xmlNFe.WriteTo(escrever);
			// Formatting is set after WriteTo has already written the document, so it has no
			// effect on this file.
			escrever.Formatting= Formatting.None;
			escrever.Close();
			Hashtable retorno = new Hashtable(2);
			retorno.Add("NomeArquivo",string.Format("{0}-{1}-{2}.xml",Thread.Session.CustomValue["EmpresaCorrente"],Numero,Serie));
			// The returned text is the document's InnerXml, taken from memory rather than read
			// back from the file.
			retorno.Add("Arquivo",xmlNFe.InnerXml);
			return retorno;
		}
		
		#endregion
		protected string FormatarPlaca(string placa)
		{
			// A null plate gives an empty string; hyphens are removed from any other plate.
			if(placa != null)
				return placa.Replace("-",string.Empty);
			else
				return string.Empty;
		}
	}//Fim classe ControleNotaFiscalEletronica
}
