using System;

namespace PelsaZa.SGE.Suprimentos.ControleMateriais.ControleSv
{
	/// <summary>
	/// Thrown when a stock document cannot be reversed.
	/// </summary>
	public class ExcecaoDocumentoNaoPodeSerEstornado : Exception
	{
		public ExcecaoDocumentoNaoPodeSerEstornado(string mensagem) : base(mensagem)
		{
		}
	}
}
