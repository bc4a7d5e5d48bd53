using System;
using System.Globalization;
using System.Text;

namespace PelsaZa.OfficeManager.ControleGn
{
	/// <summary>
	/// Text helpers. A null text is taken as empty, so no method returns null.
	/// </summary>
	public class ManipuladorString
	{
		/// <summary>
		/// The text with its accented letters (ç too) turned into plain ASCII letters.
		/// </summary>
		public static string RemoverAcentuacao(string texto)
		{
			StringBuilder resultado = new StringBuilder();
			foreach (char letra in (texto == null ? string.Empty : texto).Normalize(NormalizationForm.FormD))
			{
				if (CharUnicodeInfo.GetUnicodeCategory(letra) != UnicodeCategory.NonSpacingMark)
				{
					resultado.Append(letra);
				}
			}
			return resultado.ToString().Normalize(NormalizationForm.FormC);
		}

		/// <summary>
		/// The text without its mask: only its letters and digits stay.
		/// </summary>
		public static string RetornaTextoSemFormatacao(string texto)
		{
			StringBuilder resultado = new StringBuilder();
			foreach (char letra in texto == null ? string.Empty : texto)
			{
				if (char.IsLetterOrDigit(letra))
				{
					resultado.Append(letra);
				}
			}
			return resultado.ToString();
		}

		public static string InsereZeroEsquerda(string texto, int tamanho)
		{
			return (texto == null ? string.Empty : texto).PadLeft(tamanho, '0');
		}

		/// <summary>
		/// The first tamanho characters, or the whole text when it is shorter.
		/// </summary>
		public static string ObterSubstring(string texto, int tamanho)
		{
			texto = texto == null ? string.Empty : texto;
			return texto.Length > tamanho ? texto.Substring(0, tamanho) : texto;
		}
	}
}
