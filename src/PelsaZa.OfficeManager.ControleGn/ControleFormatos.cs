using System;

namespace PelsaZa.OfficeManager.ControleGn
{
	/// <summary>
	/// Masks for documents and numbers written out in Portuguese words.
	/// </summary>
	public class ControleFormatos
	{
		private static readonly string[] Unidades = { "zero", "um", "dois", "três", "quatro", "cinco", "seis", "sete", "oito", "nove",
			"dez", "onze", "doze", "treze", "quatorze", "quinze", "dezesseis", "dezessete", "dezoito", "dezenove" };
		private static readonly string[] Dezenas = { "", "", "vinte", "trinta", "quarenta", "cinquenta", "sessenta", "setenta", "oitenta", "noventa" };
		private static readonly string[] Centenas = { "", "cento", "duzentos", "trezentos", "quatrocentos", "quinhentos", "seiscentos",
			"setecentos", "oitocentos", "novecentos" };

		/// <summary>
		/// 11 digits as a CPF (000.000.000-00), 14 as a CNPJ (00.000.000/0000-00); any other
		/// text as it is.
		/// </summary>
		public static string MascararCPF_CNPJ(string documento)
		{
			string digitos = ManipuladorString.RetornaTextoSemFormatacao(documento);
			if (digitos.Length == 11)
			{
				return Convert.ToUInt64(digitos).ToString(@"000\.000\.000\-00");
			}
			if (digitos.Length == 14)
			{
				return Convert.ToUInt64(digitos).ToString(@"00\.000\.000\/0000\-00");
			}
			return documento == null ? string.Empty : documento;
		}

		/// <summary>
		/// 8 digits as a CEP (00000-000); any other text as it is.
		/// </summary>
		public static string MascararCEP(string cep)
		{
			string digitos = ManipuladorString.RetornaTextoSemFormatacao(cep);
			if (digitos.Length == 8)
			{
				return digitos.Substring(0, 5) + "-" + digitos.Substring(5);
			}
			return cep == null ? string.Empty : cep;
		}

		/// <summary>
		/// An amount of money in words: "mil e duzentos reais e cinco centavos".
		/// </summary>
		public static string FormatarExtenso(decimal valor)
		{
			valor = Math.Round(Math.Abs(valor), 2);
			long reais = (long)Math.Truncate(valor);
			int centavos = (int)((valor - reais) * 100);
			string texto = string.Empty;
			if (reais > 0)
			{
				texto = NumeroPorExtenso(reais);
				if (reais % 1000000 == 0)
				{
					texto += " de";
				}
				texto += reais == 1 ? " real" : " reais";
			}
			if (centavos > 0)
			{
				texto += (texto.Length > 0 ? " e " : string.Empty) + NumeroPorExtenso(centavos) + (centavos == 1 ? " centavo" : " centavos");
			}
			return texto.Length > 0 ? texto : "zero reais";
		}

		public static string NumeroPorExtenso(int numero)
		{
			return NumeroPorExtenso((long)numero);
		}

		/// <summary>
		/// A whole number in words: groups of three digits with mil, milhão and bilhão, joined
		/// by "e" before a rest whose only non-zero group is under a hundred or of round hundreds.
		/// </summary>
		private static string NumeroPorExtenso(long numero)
		{
			if (numero < 0)
			{
				return "menos " + NumeroPorExtenso(-numero);
			}
			if (numero < 1000)
			{
				return Centena((int)numero);
			}
			long[] escalas = { 1000000000L, 1000000L, 1000L };
			string[] singulares = { "bilhão", "milhão", "mil" };
			string[] plurais = { "bilhões", "milhões", "mil" };
			for (int i = 0; i < escalas.Length; i++)
			{
				if (numero >= escalas[i])
				{
					long quantidade = numero / escalas[i];
					long resto = numero % escalas[i];
					string texto = (quantidade == 1 && escalas[i] == 1000L) ? "mil"
						: NumeroPorExtenso(quantidade) + " " + (quantidade == 1 ? singulares[i] : plurais[i]);
					if (resto == 0)
					{
						return texto;
					}
					long grupo = resto;
					while (grupo % 1000 == 0)
					{
						grupo /= 1000;
					}
					return texto + (grupo < 100 || (grupo < 1000 && grupo % 100 == 0) ? " e " : " ") + NumeroPorExtenso(resto);
				}
			}
			return string.Empty;
		}

		private static string Centena(int numero)
		{
			if (numero == 100)
			{
				return "cem";
			}
			if (numero < 20)
			{
				return Unidades[numero];
			}
			if (numero < 100)
			{
				return Dezenas[numero / 10] + (numero % 10 > 0 ? " e " + Unidades[numero % 10] : string.Empty);
			}
			return Centenas[numero / 100] + (numero % 100 > 0 ? " e " + Centena(numero % 100) : string.Empty);
		}
	}
}
