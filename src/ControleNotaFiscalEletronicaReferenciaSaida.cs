/*
 * Reads the fields of the notes referenced by an outgoing note, one at a time, through a cursor.
 * The abstract base declares the values a caller reads, which are key, date, issuer state and tax
 * id, model, number and series, along with ProximoItem and TemMaisItens. The outgoing
 * implementation reads each value from the current object of a NotasFiscaisSaidaReferencia set.
 * Its constructor moves the set to its first entry, so a caller reads the properties, calls
 * ProximoItem, and stops once TemMaisItens returns false.
 */
using System;
using PelsaZa.SGE.Entidade;
using Telos.Server.Persistence;
using Telos.Server.Persistence.Sql;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	/// <summary>
	/// Base cursor contract: each property describes the referenced note at the current position,
	/// and ProximoItem moves that position forward.
	/// </summary>
	public abstract class ControleNotaFiscalEletronicaReferencia : Telos.Server.Control.TelosControlSv
	{
		public abstract string ChaveAcessoNFe
		{
			get;
		}

		public abstract DateTime DataEmissao
		{
			get;
		}

		public abstract string EmitenteCodigoUF
		{
			get;
		}

		public abstract string EmitenteCNPJ
		{
			get;
		}

		public abstract string Modelo
		{
			get;
		}

		public abstract int Numero
		{
			get;
		}

		public abstract string Serie
		{
			get;
		}

		public abstract void ProximoItem();

		public abstract bool TemMaisItens();

		protected ControleNotaFiscalEletronicaReferencia(Telos.Server.Persistence.TelosPersistenceBroker tpb)
			: base(tpb)
		{

		}
	}

	public class ControleNotaFiscalEletronicaReferenciaSaida : ControleNotaFiscalEletronicaReferencia
	{
		private NotasFiscaisSaidaReferencia _notasFiscais = null;

		public ControleNotaFiscalEletronicaReferenciaSaida(TelosPersistenceBroker tpb, NotasFiscaisSaidaReferencia notasFiscais)
			: base(tpb)
		{
			_notasFiscais = notasFiscais;
			// The cursor starts on the first entry, so the getters describe the first referenced
			// note right after construction.
			_notasFiscais.MoveFirst();
		}

		private NotasFiscaisSaidaReferencia NotasFiscais
		{
			get
			{
				if (_notasFiscais == null)
				{
					throw new ArgumentNullException("Notas Fiscais.");
				}

				return _notasFiscais;
			}
		}

		public override string ChaveAcessoNFe
		{
			get
			{
				// Every occurrence of "NFe" is removed, not only a leading one, so a stored key
				// "NFe123" comes back as "123".
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.ChaveAcessoNFe.Replace("NFe", "");
			}
		}

		public override DateTime DataEmissao
		{
			get
			{
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.DataEmissao;
			}
		}

		public override string EmitenteCNPJ
		{
			get
			{
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.EmpresaNota.Pessoa.CNP;
			}
		}

		public override string EmitenteCodigoUF
		{
			get
			{
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.CodigoIBGE;
			}
		}

		public override string Modelo
		{
			get
			{
				// Always "01" for each referenced entry, whatever the referenced note itself
				// holds.
				return "01";
			}
		}

		public override int Numero
		{
			get
			{
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.Numero;
			}
		}

		public override string Serie
		{
			get
			{
				return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.Serie.Serie;
			}
		}

		public override void ProximoItem()
		{
			// Advances the same set object the caller passed in, so any other holder of that set
			// sees the cursor move too.
			this.NotasFiscais.MoveNext();
		}

		public override bool TemMaisItens()
		{
			// False at once for an empty set; otherwise true until MoveNext has gone past the last
			// entry.
			return this.NotasFiscais.HasObjects && !this.NotasFiscais.IsAfterLast;
		}
	}
}
