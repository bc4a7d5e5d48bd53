/*
 * Builds the XML for each item of an electronic invoice, one "det" element at a time, from values
 * that derived classes supply through the abstract properties at the end of the class. A caller
 * steps through the items with TemMaisItens and ProximoItem and calls det for the current one. det
 * puts together a product group, a tax group and optional extra text. The tax group holds an ICMS
 * variant chosen by the tax situation code, an IPI group only when there is IPI, and PIS and
 * COFINS groups whose shape depends on whether their value is positive. Every element is created
 * from the one XmlDocument passed to the constructor, and any field that breaks a length or code
 * rule throws an Exception.
 */
using System;
using System.Xml;
using PelsaZa.OfficeManager.ControleGn;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Telos.Server.Persistence;
using Telos.Server.Control;

namespace PelsaZa.SGE.NotasFiscais.ControleSv {
  
	/// <summary>
	/// Derived classes supply the item collection and every per-item value, and this base class
	/// decides which elements appear, in what order and with what formatting.
	/// </summary>
	public abstract class ControleItemNotaFiscalEletronica: TelosControlSv {

		/// <summary>
		/// Every element is created through this document, so the caller must insert the returned
		/// det elements into this same document, because XmlDocument rejects nodes that belong to
		/// another document.
		/// </summary>
		private XmlDocument xmlNFe = null;
        /// <summary>
        /// Left null here; a derived class must assign it before TemMaisItens or ProximoItem is
        /// used, or those members throw NullReferenceException.
        /// </summary>
        protected TelosPersistentCollection _itens = null;
		/// <summary>
		/// Tracks the 1-based position of the current item, in step with the cursor of _itens.
		/// </summary>
		private int _numeroItem = 1;
		
		protected ControleItemNotaFiscalEletronica(TelosPersistenceBroker tpb, XmlDocument xmlNFe) : base(tpb) {
			this.xmlNFe = xmlNFe;
		}

		/// <summary>
		/// Moves the cursor and the item number together. On an empty collection it does nothing,
		/// so the number stays at 1.
		/// </summary>
		public void ProximoItem() {
            if (_itens.HasObjects) {
                _itens.MoveNext();
				_numeroItem++;
			}
		}

		/// <summary>
		/// False both for an empty collection and once the cursor has moved past the last item, so
		/// it can drive a loop that calls det and then ProximoItem.
		/// </summary>
		public bool TemMaisItens {
			get {
                return _itens.HasObjects && !_itens.IsAfterLast;
			}
		}

		/// <summary>
		/// Virtual so a derived class can number items its own way; det reads nItem from here and
		/// not from the field.
		/// </summary>
		protected virtual int NumeroItem {
			get {
				return _numeroItem;
			}
		}

		/// <summary>
		/// Builds a detached element that the caller must attach. Example: after two ProximoItem
		/// calls on a collection of three, NumeroItem is 3 and nItem gets that number's text. Any
		/// validation exception in prod or imposto leaves the partly built element unreturned.
		/// </summary>
		internal XmlElement det() {
			XmlElement det = this.xmlNFe.CreateElement("det");
			XmlAttribute nItem = this.xmlNFe.CreateAttribute("nItem");
			nItem.InnerText = ManipuladorString.ObterSubstring(NumeroItem.ToString(), 3);
			det.Attributes.Append(nItem);
			det.AppendChild(this.prod());
			det.AppendChild(this.imposto());
			// The extra text group is written only when the trimmed text is not empty.
			// InformacoesAdicionais must therefore not be null, since Trim is called on it here.
			if (this.InformacoesAdicionais.Trim() != String.Empty) {
				det.AppendChild(this.infAdProd());
			}
			return det;
		}

		/// <summary>
		/// Children are appended in a fixed order. The three checks below throw before that element
		/// is appended, so a bad NCM, gênero or CFOP aborts the whole item.
		/// </summary>
		private XmlElement prod() {
			XmlElement prod = this.xmlNFe.CreateElement("prod");
            XmlElement cProd = xmlNFe.CreateElement("cProd");
            cProd.InnerText = ManipuladorString.ObterSubstring(CodigoProduto, 60);
            prod.AppendChild(cProd);
			// cEAN and cEANTrib are always written empty.
			XmlElement cEAN = xmlNFe.CreateElement("cEAN");
			prod.AppendChild(cEAN);
			XmlElement xProd = xmlNFe.CreateElement("xProd");
			xProd.InnerText = ManipuladorString.ObterSubstring(ManipuladorString.RemoverAcentuacao(this.DescricaoProduto).Trim(), 120);
			prod.AppendChild(xProd);
			XmlElement NCM = xmlNFe.CreateElement("NCM");
			// The fiscal classification must have exactly 8 characters once
			// ManipuladorString.RetornaTextoSemFormatacao has processed it.
			NCM.InnerText = ManipuladorString.RetornaTextoSemFormatacao(this.ClassificacaoFiscal);
			if (NCM.InnerText.Length != 8) {
				throw new Exception(String.Format("A classificação fiscal tem que ter tamanho {0}", 8));
			}
			prod.AppendChild(NCM);
			XmlElement genero = xmlNFe.CreateElement("genero");
			genero.InnerText = this.Genero;
			if (genero.InnerText.Length != 2) {
				throw new Exception(String.Format("O gênero tem que ter tamanho {0}", 2));
			}
			prod.AppendChild(genero);
			XmlElement CFOP = xmlNFe.CreateElement("CFOP");
			CFOP.InnerText = this.CFOP;
			if (CFOP.InnerText.Length != 4) {
				throw new Exception(String.Format("O CFOP tem que ter tamanho {0}", 4));
			}
			prod.AppendChild(CFOP);
			// The same Unidade, Quantidade and ValorUnitario feed both the commercial fields
			// (uCom, qCom, vUnCom) and the taxable fields (uTrib, qTrib, vUnTrib).
			XmlElement uCom = xmlNFe.CreateElement("uCom");
			uCom.InnerText = ManipuladorString.ObterSubstring(this.Unidade, 6);
			prod.AppendChild(uCom);
			XmlElement qCom = xmlNFe.CreateElement("qCom");
			// Quantity and unit value are formatted with 4 decimals, while vProd, freight,
			// insurance and discount are formatted with 2.
			qCom.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.Quantidade, 4);
			prod.AppendChild(qCom);
			XmlElement vUnCom = xmlNFe.CreateElement("vUnCom");
			vUnCom.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorUnitario, 4);
			prod.AppendChild(vUnCom);
			XmlElement vProd = xmlNFe.CreateElement("vProd");
			vProd.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorProdutos, 2);
			prod.AppendChild(vProd);
			XmlElement cEANTrib = xmlNFe.CreateElement("cEANTrib");
			prod.AppendChild(cEANTrib);
			XmlElement uTrib = xmlNFe.CreateElement("uTrib");
			uTrib.InnerText = ManipuladorString.ObterSubstring(this.Unidade, 6);
			prod.AppendChild(uTrib);
			XmlElement qTrib = xmlNFe.CreateElement("qTrib");
			qTrib.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.Quantidade, 4);
			prod.AppendChild(qTrib);
			XmlElement vUnTrib = xmlNFe.CreateElement("vUnTrib");
			vUnTrib.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorUnitario, 4);
			prod.AppendChild(vUnTrib);

            // Freight, insurance and discount are each written only when positive, so a value of
            // zero or below leaves its element out.
            decimal vFreteDecimal = Frete;
            if (vFreteDecimal > 0) {
                XmlElement vFrete = xmlNFe.CreateElement("vFrete");
                vFrete.InnerText = ControleNotaFiscalEletronica.FormatarValor(vFreteDecimal, 2);
                prod.AppendChild(vFrete);
            }

            decimal vSegDecimal = Seguro;
            if (vSegDecimal > 0) {
                XmlElement vSeg = xmlNFe.CreateElement("vSeg");
                vSeg.InnerText = ControleNotaFiscalEletronica.FormatarValor(vSegDecimal, 2);
                prod.AppendChild(vSeg);
            }

            decimal vDescDecimal = Desconto;
            if (vDescDecimal > 0) {
				XmlElement vDesc = xmlNFe.CreateElement("vDesc");
				vDesc.InnerText = ControleNotaFiscalEletronica.FormatarValor(vDescDecimal, 2);
				prod.AppendChild(vDesc);
			}
			return prod;
		}

		/// <summary>
		/// ICMS, PIS and COFINS are always present. IPI appears only when ValorIPI is positive,
		/// between ICMS and PIS.
		/// </summary>
		private XmlElement imposto() {
			XmlElement imposto = this.xmlNFe.CreateElement("imposto");
            imposto.AppendChild(ICMS());
			if (this.ValorIPI > 0) {
				imposto.AppendChild(this.IPI());
			}
			imposto.AppendChild(this.PIS());
			imposto.AppendChild(this.COFINS());
			return imposto;
		}

		/// <summary>
		/// The ICMS group is chosen by SituacaoTributariaB; 40, 41 and 50 share one group, and any
		/// code without a group aborts the invoice with an exception.
		/// </summary>
		private XmlElement ICMS() {
			XmlElement icms = this.xmlNFe.CreateElement("ICMS");
			string cst = this.SituacaoTributariaB;
            switch (cst) {
                case "00":
                    icms.AppendChild(this.ICMS00());
                    break;
                case "10":
                    icms.AppendChild(this.ICMS10());
                    break;
                case "20":
                    icms.AppendChild(this.ICMS20());
                    break;
                case "30":
                    icms.AppendChild(this.ICMS30());
                    break;
                case "40":
                case "41":
                case "50":
                    icms.AppendChild(this.ICMS40());
                    break;
                case "51":
                    icms.AppendChild(this.ICMS51());
                    break;
                case "60":
                    icms.AppendChild(this.ICMS60());
                    break;
                case "70":
                    icms.AppendChild(this.ICMS70());
                    break;
                case "90":
                    icms.AppendChild(this.ICMS90());
                    break;
                default:
                    throw new Exception(String.Format("Código de substituição tributária não reconhecido: {0}", cst));
			}
			return icms;
		}

        private XmlElement ICMS00() {
			// ICMS Tributada Integralmente.
			XmlElement icms00 = this.xmlNFe.CreateElement("ICMS00");
			icms00.AppendChild(this.orig());
			icms00.AppendChild(this.CST());
			icms00.AppendChild(this.modBC());
			icms00.AppendChild(this.vBC());
			icms00.AppendChild(this.pICMS());
			icms00.AppendChild(this.vICMS());
			return icms00;
		}

		private XmlElement ICMS10() {
			// ICMS Tributada e com cobrança do ICMS por substituição tributária.
			XmlElement icms10 = this.xmlNFe.CreateElement("ICMS10");
			icms10.AppendChild(this.orig());
			icms10.AppendChild(this.CST());
			icms10.AppendChild(this.modBC());
			icms10.AppendChild(this.vBC());
			icms10.AppendChild(this.pICMS());
			icms10.AppendChild(this.vICMS());
			icms10.AppendChild(this.modBCST());
			icms10.AppendChild(this.vBCST());
			icms10.AppendChild(this.pICMSST());
			icms10.AppendChild(this.vICMSST());
			return icms10;
		}

		private XmlElement ICMS20() {
			// ICMS com Redução da Base de Cálculo.
			XmlElement icms20 = this.xmlNFe.CreateElement("ICMS20");
			icms20.AppendChild(this.orig());
			icms20.AppendChild(this.CST());
			icms20.AppendChild(this.modBC());
			// ICMS20 and ICMS70 always write pRedBC, while ICMS51 and ICMS90 write it only when
			// the percentage is positive.
			icms20.AppendChild(this.pRedBC());
			icms20.AppendChild(this.vBC());
			icms20.AppendChild(this.pICMS());
			icms20.AppendChild(this.vICMS());
			return icms20;
		}

		private XmlElement ICMS30() {
			// ICMS Isenta ou não tributada e com cobrança do ICMS por substituição tributária.
			XmlElement icms30 = this.xmlNFe.CreateElement("ICMS30");
			icms30.AppendChild(this.orig());
			icms30.AppendChild(this.CST());
			icms30.AppendChild(this.modBCST());
			icms30.AppendChild(this.vBCST());
			icms30.AppendChild(this.pICMSST());
			icms30.AppendChild(this.vICMSST());
			return icms30;
		}

		private XmlElement ICMS40() {
			// ICMS Isenta OU Não tributada OU Com suspensão do ICMS.
			XmlElement icms40 = this.xmlNFe.CreateElement("ICMS40");
			icms40.AppendChild(this.orig());
			icms40.AppendChild(this.CST());
			return icms40;
		}

		private XmlElement ICMS51() {
			// ICMS com Diferimento.
			XmlElement icms51 = this.xmlNFe.CreateElement("ICMS51");
			icms51.AppendChild(this.orig());
			icms51.AppendChild(this.CST());
			icms51.AppendChild(this.modBC());
            // With a reduction percentage of 0, pRedBC is left out and vBC follows modBC directly.
            if (this.PercentualReducaoBaseCalculoICMS > 0) {
                icms51.AppendChild(this.pRedBC());
            }
            icms51.AppendChild(this.vBC());
			icms51.AppendChild(this.pICMS());
            icms51.AppendChild(this.vICMS());
			return icms51;
		}

		private XmlElement ICMS60() {
			// ICMS cobrado anteriormente por substituição tributária.
			XmlElement icms60 = this.xmlNFe.CreateElement("ICMS60");
			icms60.AppendChild(this.orig());
			icms60.AppendChild(this.CST());
			icms60.AppendChild(this.vBCST());
			icms60.AppendChild(this.vICMSST());
			return icms60;
		}

		private XmlElement ICMS70() {
			// ICMS com Redução da BC E cobrança do ICMS por ST.
			XmlElement icms70 = this.xmlNFe.CreateElement("ICMS70");
			icms70.AppendChild(this.orig());
			icms70.AppendChild(this.CST());
			icms70.AppendChild(this.modBC());
			icms70.AppendChild(this.pRedBC());
			icms70.AppendChild(this.vBC());
			icms70.AppendChild(this.pICMS());
			icms70.AppendChild(this.vICMS());
			icms70.AppendChild(this.modBCST());
			icms70.AppendChild(this.vBCST());
			icms70.AppendChild(this.pICMSST());
			icms70.AppendChild(this.vICMSST());
			return icms70;
		}

		private XmlElement ICMS90() {
			// ICMS Outros (Com Redução da Base de Cálculo e cobrança do ICMS por ST, Com redução de base de cálculo, Diferimento com redução de base de cálculo, Diferimento com redução da BC, Diferimento (sem valor do ICMS) em operação com redução da base.
			XmlElement icms90 = this.xmlNFe.CreateElement("ICMS90");
			icms90.AppendChild(this.orig());
			icms90.AppendChild(this.CST());
			icms90.AppendChild(this.modBC());
            if (this.PercentualReducaoBaseCalculoICMS > 0) {
                icms90.AppendChild(this.pRedBC());
            }
            icms90.AppendChild(this.vBC());
			icms90.AppendChild(this.pICMS());
			icms90.AppendChild(this.vICMS());
			icms90.AppendChild(this.modBCST());
			icms90.AppendChild(this.vBCST());
			icms90.AppendChild(this.pICMSST());
			icms90.AppendChild(this.vICMSST());
			return icms90;
		}

		private XmlElement orig() {
			XmlElement orig = xmlNFe.CreateElement("orig");
            orig.InnerText = this.SituacaoTributariaA;
            // SituacaoTributariaA must be exactly one character, or the item is rejected with a
            // message that shows the value received.
            if (orig.InnerText == null || orig.InnerText.Length != 1) {
                throw new Exception(String.Format("A origem da mercadoria deveria ter tamanho {0}. Valor inválido: {1}", 1, orig.InnerText));
			}
			return orig;
		}

		private XmlElement CST() {
			XmlElement CST = xmlNFe.CreateElement("CST");
			CST.InnerText = this.SituacaoTributariaB;
			return CST;
		}

		/// <summary>
		/// modBC and modBCST are constants; they do not depend on any item property.
		/// </summary>
		private XmlElement modBC() {
			XmlElement modBC = xmlNFe.CreateElement("modBC");
			modBC.InnerText = "3";
			return modBC;
		}

		private XmlElement vBC() {
			XmlElement vBC = xmlNFe.CreateElement("vBC");
			vBC.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoICMS);
			return vBC;
		}

		private XmlElement pICMS() {
			XmlElement pICMS = xmlNFe.CreateElement("pICMS");
			// Rates come in as fractions and are written as percentages. For example, AliquotaICMS
			// 0.18 times 100 gives 18 before formatting, and the ST, IPI, PIS and COFINS rates
			// follow the same rule.
			pICMS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.AliquotaICMS*100);
			return pICMS;
		}

		private XmlElement vICMS() {
			XmlElement vICMS = xmlNFe.CreateElement("vICMS");
			vICMS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorICMS);
			return vICMS;
		}

		private XmlElement modBCST() {
			XmlElement modBCST = xmlNFe.CreateElement("modBCST");
			modBCST.InnerText = "0";
			return modBCST;
		}

		private XmlElement vBCST() {
			XmlElement vBCST = xmlNFe.CreateElement("vBCST");
			vBCST.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoSubstituicaoTributaria);
			return vBCST;
		}

		private XmlElement pICMSST() {
			XmlElement pICMSST = xmlNFe.CreateElement("pICMSST");
			pICMSST.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.AliquotaSubstituicaoTributaria*100);
			return pICMSST;
		}

		private XmlElement vICMSST() {
			XmlElement vICMSST = xmlNFe.CreateElement("vICMSST");
			vICMSST.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorSubstituicaoTributaria);
			return vICMSST;
		}

		private XmlElement pRedBC() {
			XmlElement pRedBC = xmlNFe.CreateElement("pRedBC");
			// Unlike the rates, PercentualReducaoBaseCalculoICMS is formatted without being
			// multiplied by 100.
			pRedBC.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.PercentualReducaoBaseCalculoICMS);
			return pRedBC;
		}
	
		/// <summary>
		/// cEnq is always written as the constant "999".
		/// </summary>
		private XmlElement IPI() {
			XmlElement ipi = this.xmlNFe.CreateElement("IPI");
			XmlElement cEnq = this.xmlNFe.CreateElement("cEnq");
			cEnq.InnerText = "999";
			ipi.AppendChild(cEnq);
			// CST values 00, 49, 50 and 99 produce IPITrib with base, rate and value. Any other
			// CST, including null, produces IPINT with the CST only.
			if (this.SituacaoTributariaIPI == "00" ||
				this.SituacaoTributariaIPI == "49" ||
				this.SituacaoTributariaIPI == "50" ||
				this.SituacaoTributariaIPI == "99") {
				ipi.AppendChild(this.IPITrib());
			} else {
				ipi.AppendChild(this.IPINT());
			}
			return ipi;
		}

		private XmlElement IPITrib() {
			XmlElement IPITrib = this.xmlNFe.CreateElement("IPITrib");
			IPITrib.AppendChild(this.CST_IPI());
			// vIPI is built first but appended last, after vBC and pIPI, so the children come out
			// in the order CST, vBC, pIPI, vIPI.
			XmlElement vIPI = xmlNFe.CreateElement("vIPI");
			vIPI.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorIPI);
			XmlElement vBC = xmlNFe.CreateElement("vBC");
			vBC.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoIPI);
			IPITrib.AppendChild(vBC);
			XmlElement pIPI = xmlNFe.CreateElement("pIPI");
			pIPI.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.AliquotaIPI*100);
			IPITrib.AppendChild(pIPI);
			IPITrib.AppendChild(vIPI);
			return IPITrib;
		}

		private XmlElement IPINT() {
			XmlElement IPINT = this.xmlNFe.CreateElement("IPINT");
			IPINT.AppendChild(this.CST_IPI());
			return IPINT;
		}

		private XmlElement CST_IPI() {
			XmlElement CST = this.xmlNFe.CreateElement("CST");
			CST.InnerText = this.SituacaoTributariaIPI;
			return CST;
		}

		private XmlElement PIS() {
			XmlElement PIS = this.xmlNFe.CreateElement("PIS");
			// A positive ValorPIS produces PISAliq with a fixed CST of "01". Zero or a negative
			// value produces PISNT with a fixed CST of "07", whatever the item's own tax codes
			// are.
			if (this.ValorPIS > 0) {
				PIS.AppendChild(this.PISAliq());
			} else {
				PIS.AppendChild(this.PISNT());
			}
			return PIS;
		}

		private XmlElement PISAliq() {
			XmlElement PISAliq = this.xmlNFe.CreateElement("PISAliq");
			XmlElement CST = this.xmlNFe.CreateElement("CST");
			CST.InnerText = "01";
			PISAliq.AppendChild(CST);
			XmlElement vBC = xmlNFe.CreateElement("vBC");
			vBC.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoPIS);
			PISAliq.AppendChild(vBC);
			XmlElement pPIS = xmlNFe.CreateElement("pPIS");
			pPIS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.AliquotaPIS*100);
			PISAliq.AppendChild(pPIS);
			XmlElement vPIS = xmlNFe.CreateElement("vPIS");
			vPIS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorPIS);
			PISAliq.AppendChild(vPIS);
			return PISAliq;
		}

		private XmlElement PISNT() {
			XmlElement PISNT = this.xmlNFe.CreateElement("PISNT");
			XmlElement CST = this.xmlNFe.CreateElement("CST");
			CST.InnerText = "07";
			PISNT.AppendChild(CST);
			return PISNT;
		}

		private XmlElement COFINS() {
			XmlElement COFINS = this.xmlNFe.CreateElement("COFINS");
			// Mirrors PIS: ValorCOFINS picks between COFINSAliq with CST "01" and COFINSNT with
			// CST "07".
			if (this.ValorCOFINS > 0) {
				COFINS.AppendChild(this.COFINSAliq());
			} else {
				COFINS.AppendChild(this.COFINSNT());
			}
			return COFINS;
		}

		private XmlElement COFINSAliq() {
			XmlElement COFINSAliq = this.xmlNFe.CreateElement("COFINSAliq");
			XmlElement CST = this.xmlNFe.CreateElement("CST");
			CST.InnerText = "01";
			COFINSAliq.AppendChild(CST);
			XmlElement vBC = this.xmlNFe.CreateElement("vBC");
			vBC.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.BaseCalculoCOFINS);
			COFINSAliq.AppendChild(vBC);
			XmlElement pCOFINS = this.xmlNFe.CreateElement("pCOFINS");
			pCOFINS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.AliquotaCOFINS*100);
			COFINSAliq.AppendChild(pCOFINS);
			XmlElement vCOFINS = this.xmlNFe.CreateElement("vCOFINS");
			vCOFINS.InnerText = ControleNotaFiscalEletronica.FormatarValor(this.ValorCOFINS);
			COFINSAliq.AppendChild(vCOFINS);
			return COFINSAliq;
		}

		private XmlElement COFINSNT() {
			XmlElement COFINSNT = this.xmlNFe.CreateElement("COFINSNT");
			XmlElement CST = xmlNFe.CreateElement("CST");
			CST.InnerText = "07";
			COFINSNT.AppendChild(CST);
			return COFINSNT;
		}

		private XmlElement infAdProd() {
			XmlElement infAdProd = this.xmlNFe.CreateElement("infAdProd");
            // The text has accents removed and is trimmed, then passed to ObterSubstring with 500,
            // as the description is with 120.
            infAdProd.InnerText = ManipuladorString.ObterSubstring(ManipuladorString.RemoverAcentuacao(this.InformacoesAdicionais).Trim(), 500);
			return infAdProd;
		}


		// "Abstrato" - Começo

		protected abstract decimal AliquotaCOFINS { get; }
		/// <summary>
		/// Derived classes supply every per-item value through the properties below. The ValorIPI,
		/// ValorPIS and ValorCOFINS values also decide which tax groups are written, and the five
		/// Aliquota properties are expected as fractions.
		/// </summary>
		protected abstract decimal AliquotaICMS { get; }
		protected abstract decimal AliquotaIPI { get; }
		protected abstract decimal AliquotaPIS { get; }
		protected abstract decimal AliquotaSubstituicaoTributaria { get; }
		protected abstract decimal BaseCalculoCOFINS { get; }
		protected abstract decimal BaseCalculoICMS { get; }
		protected abstract decimal BaseCalculoIPI { get; }
		protected abstract decimal BaseCalculoPIS { get; }
		protected abstract decimal BaseCalculoSubstituicaoTributaria { get; }
		/// <summary>
		/// Must have exactly 4 characters, or prod throws.
		/// </summary>
		protected abstract string CFOP { get; }
		/// <summary>
		/// Must reduce to exactly 8 characters after RetornaTextoSemFormatacao, or prod throws.
		/// </summary>
		protected abstract string ClassificacaoFiscal { get; }
		protected abstract string CodigoProduto { get; }
		protected abstract decimal Desconto { get; }
		protected abstract string DescricaoProduto { get; }
		protected abstract decimal Frete { get; }
		/// <summary>
		/// Must have exactly 2 characters, or prod throws.
		/// </summary>
		protected abstract string Genero { get; }
		protected abstract string InformacoesAdicionais { get; }
		protected abstract decimal PercentualReducaoBaseCalculoICMS { get; }
		protected abstract decimal Quantidade { get; }
		protected abstract decimal Seguro { get; }
		/// <summary>
		/// Written as orig and must be exactly one character.
		/// </summary>
		protected abstract string SituacaoTributariaA { get; }
		/// <summary>
		/// Chooses the ICMS variant and is also written as its CST; only 00, 10, 20, 30, 40, 41,
		/// 50, 51, 60, 70 and 90 are accepted.
		/// </summary>
		protected abstract string SituacaoTributariaB { get; }
		protected abstract string SituacaoTributariaIPI { get; }
		protected abstract string Unidade { get; }
		protected abstract decimal ValorCOFINS { get; }
		protected abstract decimal ValorICMS { get; }
		protected abstract decimal ValorIPI { get; }
		protected abstract decimal ValorPIS { get; }
		protected abstract decimal ValorProdutos { get; }
		protected abstract decimal ValorSubstituicaoTributaria { get; }
		protected abstract decimal ValorUnitario { get; }

		// "Abstrato" - Fim
	
	}

}
