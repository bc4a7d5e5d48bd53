using System;
using System.Collections;
using System.Text;

using Telos.Server.Control;
using Telos.Server.Persistence;

using PelsaZa.SGE.Entidade;
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.OfficeManager.ControleGn;


namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	public class ControleFatura: TelosControlSv 
	{
		private const string PACOTE_MENSAGENS_ERRO = "c-NotasFiscaisSv";

		#region construtor
		public ControleFatura(TelosPersistenceBroker tpb): base(tpb)
		{
		}
		#endregion construtor
		#region método

		/// <summary>
		/// Obtem a Fatura
		/// </summary>
		/// <param name="idFatura">Long correspondente ao id da Fatura</param>
		/// <returns>Fatura correspondente ao Id passado</returns>
		public Fatura ObterFatura(int idFatura)
		{
			// Returns null when no invoice has this id; GerarFaturaImpressao does not check for
			// null before using the invoice.
			Fatura fat = new Fatura(telosPb);
			fat.AutoID = idFatura;
			if (fat.Exists())
			{
				return fat;
			}

			return null;
		}

        
        /// <summary>
        /// Metodo que balanceia os campos por linha, caso o campo não caiba inteiro na linha, 
        /// ele separa o valor entre a linha inicial e a final do campo, cabendo um denro da outra.
        /// Gera a string correspondente a fatura a ser impressa
        /// </summary>
        /// <param name="idFatura">int id da fatura</param>
        /// <param name="idModeloFatura">int ID do modelo a ser usado na impressão</param>
        /// <param name="idDCR">int id do documento a receber a ser impresso</param>
        /// <returns>string correspondente a fatura a ser impressa</returns>
        public string GerarFaturaImpressao(int idFatura, int idModeloFatura, int idDCR, bool primeirafatura)
        {
            #region Dicionario
            // Maps each template field code to the switch case below; a code not listed here
            // matches no case and prints nothing.
            Hashtable posicoes = new Hashtable();
            posicoes.Add("NFAT2", 0);
            posicoes.Add("VAL2", 1);
            posicoes.Add("NDUP2", 2);
            posicoes.Add("DTVENC2", 3);
            posicoes.Add("NOMS3", 4);
            posicoes.Add("ENDS3", 5);
            posicoes.Add("CIDS3", 6);
            posicoes.Add("ESTS3", 7);
            posicoes.Add("CNPJS2", 8);
            posicoes.Add("CONDPG", 9);
            posicoes.Add("DTEMIS", 10);
            posicoes.Add("IES2", 11);
            posicoes.Add("NUMNF11", 12);
            posicoes.Add("VE5", 13);
            #endregion
            //retorna a fatura
            Fatura fat = ObterFatura(idFatura);
            //carrega o modelo da impressão da fatura
            ModeloImpressaoFatura modelo = new ModeloImpressaoFatura(telosPb);
            modelo.AutoID = idModeloFatura;
            modelo.Exists();
            //retorna para caso haja algum error no carrego do modelo da fatura
            if (modelo.TamanhoFonte <= 0 || modelo.Altura <= 0 || modelo.Largura <= 0)
            {
                this.Thread.Exception.Raise(PACOTE_MENSAGENS_ERRO, 15);
                throw new Exception(this.Thread.Exception.FullDescription);
            }
            DocumentosReceber dcrTemp = new DocumentosReceber(telosPb);
            dcrTemp.AutoId = idDCR;
            dcrTemp.Exists();
            Hashtable posCampos = new Hashtable(30);
            //para cada campo monta um arraylist na tabela posCampos
            //a chave da tabela é a linha inicial do campo ou a linha da copia do campo caso o campo ocupe varias linhas
            //o valor do arraylist é uma lista dos campos daquela linha
            //obs: campos terminados em 5 recebem uma copia para cada linha entre a linha inicial e a final
            foreach (PosicaoCampoFatura pos in modelo.CamposDoModelo)
            {
                // Fields are grouped by starting line. Each gets a clone, so the LI-to-LF copies
                // do not share one instance.
                if (!posCampos.ContainsKey(pos.LI))
                {
                    ArrayList temp = new ArrayList(3);
                    posCampos.Add(pos.LI, temp);
                }
                ((ArrayList)posCampos[pos.LI]).Add(pos.Clone());

                // Field codes ending in "5" are copied onto every line from LI to LF, so each line
                // of a multi-line field gets its own entry and its own slice of text.
                if (pos.CampoDaFatura.Substring(pos.CampoDaFatura.Length - 1) == "5")
                {
                    for (System.Int16 i = System.Convert.ToInt16(pos.LI + 1); i <= pos.LF; i++)
                    {
                        if (!posCampos.ContainsKey(i))
                        {
                            ArrayList temp = new ArrayList(3);
                            posCampos.Add(i, temp);
                        }
                        ((ArrayList)posCampos[i]).Add(pos.Clone());
                    }
                }
            }
            int linhaAtual = 0;
            //já no formato de impressão do html
            String retorno = "<html><head><style><!--@page {size: " + modelo.Altura + "cm " + modelo.Largura +
                "cm}--></style><title>Fatura</title></head><body><font style='font-family:Courier New; font-size:"
                + modelo.TamanhoFonte + "px'><pre>";
            //coloca os fields na ordem
            ArrayList keys = new ArrayList(posCampos.Keys);
            // The keys are line numbers and must be sorted so the output goes top to bottom; the
            // padding step below depends on ascending order.
            keys.Sort();
            //percorre a tabela de posição na ordem que foi pre determinada pela ordenação
            int linhas = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                //retorna a lista de campos da linha
                ArrayList campos = (ArrayList)posCampos[keys[i]];
                linhas = Convert.ToInt32(keys[i]);
                //objeto em branco para gerar a linha
                StringBuilder linha = new StringBuilder(200);
                //string com 200 espaços em branco
                linha.Append(' ', 200);
				bool temcampo = false;
                for (int j = 0; j < campos.Count; j++)
                {
                    PosicaoCampoFatura pos = (PosicaoCampoFatura)campos[j];
                    String texto = "";
					bool alinhamentoDireita = false;
                    //verifica qual campo da fatura a posição representa
                    object posicao = pos.CampoDaFatura == null ? null : posicoes[pos.CampoDaFatura];
                    switch (posicao == null ? -1 : (int)posicao)
                    {
                        case 0://NumeroFatura
                            texto = fat.Numero.ToString();
							temcampo = true;
                            break;
                        case 1://ValorFatura
                            texto = Decimal.Round(dcrTemp.ValorDocumentoReceber,2).ToString();
							alinhamentoDireita = true;
							temcampo = true;
                            break;
                        case 2://NumeroDocumento
                            texto = dcrTemp.NumeroDocumento;
							temcampo = true;
                            break;
                        case 3://DataVencimento Documento
                            texto = dcrTemp.DataVencimentoDocumento.ToShortDateString();
							temcampo = true;
                            break;
                        case 4://cliente
                            texto = fat.ClienteFatura.PessoaCliente.Nome;
							temcampo = true;
                            break;
                        case 5://endereço do Cliente
                            if (fat.ClienteFatura.LogradouroCobranca.Equals("") && fat.ClienteFatura.CEPCobranca.Equals(""))
                            {
                                Endereco end = fat.ClienteFatura.PessoaCliente.EnderecoPessoa;
                                texto = end.Logradouro + ", " + end.Numero;
                                if (end.Complemento != "") texto += end.Complemento + " ";
                                texto += "- " + end.Bairro + " - " + end.CEP;
                            }
                            else
                            {
                                texto = fat.ClienteFatura.LogradouroCobranca + ", " + fat.ClienteFatura.NumeroCobranca;
                                if (!fat.ClienteFatura.ComplementoCobranca.Equals("")) texto += fat.ClienteFatura.ComplementoCobranca + " ";
                                texto += "- " + fat.ClienteFatura.BairroCobranca + " - " + fat.ClienteFatura.CEPCobranca;
                            }
							temcampo = true;
                            break;
                        case 6://Cidade
                            texto = fat.ClienteFatura.PessoaCliente.EnderecoPessoa.Cidade.Nome;
							temcampo = true;
                            break;
                        case 7://Estado
                            texto = fat.ClienteFatura.PessoaCliente.EnderecoPessoa.EstadoEndereco.Nome;
							temcampo = true;
                            break;
                        case 8://CNPJ
                            texto = fat.ClienteFatura.PessoaCliente.CNP;
							temcampo = true;
                            break;
                        case 9://condicao de pagamento
                            texto = fat.CondicaoPagamentoFatura.Descricao;
							temcampo = true;
                            break;
                        case 10://data de emissão da fatura
                            texto = fat.DataEmissao.ToShortDateString();
							temcampo = true;
                            break;
                        case 11://IE
                            texto = fat.ClienteFatura.PessoaCliente.InscrEstadual;
							temcampo = true;
                            break;
                        case 12://NumerosNotaFiscal
                            int index1;
							int index2;
                            int contadorLinhas = 0;
                            FaturasNotaFiscal faturaNE = fat.NotasFiscaisFatura;           
                            // Writes up to one output line per template line from LI to LF, with
                            // up to two invoice numbers and their values on each line. It stops
                            // early when the invoices run out. The blank lines before LI come
                            // first.
                            for (; linhaAtual < linhas - 1; linhaAtual++)
                                retorno += "\n";
                            while (contadorLinhas <= pos.LF - pos.LI && !faturaNE.IsAfterLast)
                            {
                                // Each line but the last is written here; the last is left in
                                // linha for the loop below, as line linhas.
                                if (contadorLinhas > 0)
                                {
                                    retorno += linha.ToString() + "\n";
                                    linha = new StringBuilder(200);
                                    linha.Append(' ', 200);
                                    linhaAtual = linhas;
                                    linhas++;
                                }
                                index1 = 0;
                                texto += faturaNE.CurrentObject.NotaFiscal.Numero.ToString();

                                while (index1 < campos.Count && !((PosicaoCampoFatura)campos[index1]).CampoDaFatura.Equals("VNF11")) index1++;
                                if (index1 < campos.Count)
                                {
                                    PosicaoCampoFatura posVNF1 = (PosicaoCampoFatura)campos[index1];
                                    // texto is placed from this field's CI, so column c is
                                    // c - CI characters into it.
                                    for (int n = texto.Length; n < posVNF1.CI - pos.CI; n++)
                                        texto += " ";

                                }
                                texto += Decimal.Round(faturaNE.CurrentObject.NotaFiscal.ValorTotalNota, 2).ToString();
                                faturaNE.MoveNext();
                                if (!faturaNE.IsAfterLast)
                                {
                                    index1 = 0;
                                    while (index1 < campos.Count && !((PosicaoCampoFatura)campos[index1]).CampoDaFatura.Equals("NUMNF21")) index1++;
                                    // The second number goes at NUMNF21's column, or CI - 1 spaces
                                    // after the first value when the model has no NUMNF21.
                                    if (index1 < campos.Count)
                                    {
                                        PosicaoCampoFatura posNF2 = (PosicaoCampoFatura)campos[index1];
                                        for (int n = texto.Length; n < posNF2.CI - pos.CI; n++)
                                            texto += " ";
                                    }
                                    else
                                    {
                                        for (int n = 1; n < pos.CI; n++)//alinha o segundo numero da n.f. na coluna do campo
                                            texto += " ";
                                    }
                                    texto += faturaNE.CurrentObject.NotaFiscal.Numero.ToString();
                                    index1 = 0;
                                    while (index1 < campos.Count && !((PosicaoCampoFatura)campos[index1]).CampoDaFatura.Equals("VNF21")) index1++;
                                    if (index1 < campos.Count)
                                    {
                                        PosicaoCampoFatura posVNF2 = (PosicaoCampoFatura)campos[index1];
                                        for (int k = texto.Length; k < posVNF2.CI - pos.CI; k++)
                                            texto += " ";
                                    }
                                    texto += Decimal.Round(faturaNE.CurrentObject.NotaFiscal.ValorTotalNota, 2).ToString();
                                    faturaNE.MoveNext();
                                }
                                if (texto != "")
                                {
                                    // For right alignment the text ends just before column CI.
                                    // When it would start before column 0, left alignment from CI
                                    // is used instead.
                                    index2 = pos.CI - 1 - texto.Length;
                                    if (index2 < 0) alinhamentoDireita = false;

                                    if (alinhamentoDireita)
                                    {
                                        linha.Remove(index2, texto.Length);
                                        linha.Insert(index2, texto);
                                    }
                                    else
                                    {
                                        linha.Remove(pos.CI - 1, texto.Length);
                                        linha.Insert(pos.CI - 1, texto);
                                    }

                                }
                                texto = "";
								temcampo = true;
                                contadorLinhas++;
                            }
                            break;//NumerosNotaFiscais
                        case 13://ValorPorExtenso
                            // The integer part is spelled out first; the cents are the decimal
                            // remainder times 100. For 1234.56 this gives 1234 in words plus 56 in
                            // words.
                            int inteiro = Convert.ToInt32(Math.Floor(Convert.ToDouble(dcrTemp.ValorDocumentoReceber)));
                            texto = UtilidadesGn.NumeroPorExtenso(inteiro, true);
                            texto += " reais";
                            decimal centavos = dcrTemp.ValorDocumentoReceber - inteiro;
                            if (centavos > 0)
                            {
                                texto += " e " + UtilidadesGn.NumeroPorExtenso(Convert.ToInt32(centavos * 100), true) + " centavos";
                            }
                            // The amount in words is split into one piece per template line; only
                            // the piece keyed by the current line is printed, so each copy of the
                            // field prints a different part.
                            Hashtable valoresHExtenso = PicotaCampoGrande(texto, pos);
                            texto = "";
                            if (valoresHExtenso.ContainsKey(linhas))
                            {
                                texto = valoresHExtenso[linhas].ToString();
                                temcampo = true;
                            }
                            break;//ValoresPorExtenso
                    }
                    if (texto != "")//insere o texto na linha
                    {
                        // Right-aligned text ends at column CF; it falls back to left alignment
                        // from CI if there is not enough room.
                        int inicioTexto = pos.CF - texto.Length;
                        if (inicioTexto < 0) alinhamentoDireita = false;

                        if (alinhamentoDireita)
                        {
                            linha.Remove(inicioTexto, texto.Length);
                            linha.Insert(inicioTexto, texto);
                        }
                        else
                        {
                            // CI is 1-based. Remove then Insert overwrites the padded 200-space
                            // line in place, so a later field on the same line can overwrite an
                            // earlier one.
                            linha.Remove(pos.CI - 1, texto.Length);
                            linha.Insert(pos.CI - 1, texto);
                        }
                    }
                }
                // Adds blank lines for any template line numbers between this key and the previous
                // one, so each field lands on its absolute row.
                for (int k = linhaAtual; k < linhas - 1; k++)//vai colocar as linhas vazias em branco
                {
                    retorno = retorno + "\n";
                }
                if (temcampo) retorno = retorno + linha.ToString() + "\n";//insere a linha completa no retorno
                else retorno = retorno + "\n";
                linhaAtual = linhas;
            }

            retorno = retorno + "</pre><br STYLE=\"page-break-before: always\"></font></body></html>";

            return retorno;
        }

        private Hashtable PicotaCampoGrande(string textoPicotar, PosicaoCampoFatura pos)
        {
            string textoFormatado = textoPicotar.Replace("\r", " ");
            textoFormatado = textoFormatado.Replace("\n", "");//retira os enter e quebra de linha
            Hashtable printLiPos = new Hashtable(10);

            String temp = "";
            int posInicial = 0, tamanhoEsquecidos=0;
            // Width in characters of one line of the field, counting both ends: CI 10 and CF 49
            // give 40.
            int maxCarac = pos.CF - pos.CI + 1;
            for (Int32 i = pos.LI; i <= pos.LF; i++)
            {
                if ((posInicial + maxCarac) > textoFormatado.Length)
                {
                    printLiPos.Add(i, textoFormatado.Substring(posInicial));
                    // Puts the loop past LF so it stops once the rest of the text fits on this
                    // line.
                    i = pos.LF + 1;
                }
                else
                {
                    temp = textoFormatado.Substring(posInicial, maxCarac);
                    // Cuts at the last space inside the window so words are not split; the next
                    // slice starts just after that space.
                    tamanhoEsquecidos = temp.LastIndexOf(" ");
                    printLiPos.Add(i, temp.Substring(0, tamanhoEsquecidos));
                }
                // Adds the length of the cut plus one to skip the space. After the final short
                // slice this uses the previous cut length, but the loop has already ended.
                posInicial = posInicial + tamanhoEsquecidos + 1;
            }
            return printLiPos;
        }

		#endregion método
    }
}
