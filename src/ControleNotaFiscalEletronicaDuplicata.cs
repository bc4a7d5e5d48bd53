/*
 * Gives cursor-style access to an invoice's duplicatas. The abstract base exposes the due date,
 * number and value of the current entry, plus ProximoItem and TemMaisItens to move through the
 * entries. The Saida subclass serves these from a DocumentosRecebidos set that is already
 * positioned on its first entry. Callers read the current values while TemMaisItens is true, then
 * call ProximoItem.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	using System;

	using PelsaZa.SGE.Entidade;
	using Telos.Server.Control;
	using Telos.Server.Persistence;

	public abstract class ControleNotaFiscalEletronicaDuplicata :
		TelosControlSv
	{
		public abstract DateTime DataVencimento
		{
			get;
		}

		public abstract string Numero
		{
			get;
		}

		public abstract decimal Valor
		{
			get;
		}

		public abstract void ProximoItem();

		public abstract bool TemMaisItens();

		protected ControleNotaFiscalEletronicaDuplicata(
			TelosPersistenceBroker tpb
			) : base(tpb)
		{
		}
	}

	public class ControleNotaFiscalEletronicaDuplicataSaida :
		ControleNotaFiscalEletronicaDuplicata
	{
		private DocumentosRecebidos _duplicatas = null;

		public ControleNotaFiscalEletronicaDuplicataSaida(
			TelosPersistenceBroker tpb,
			DocumentosRecebidos duplicatas
			) : base(tpb)
		{
			this._duplicatas = duplicatas;
			// This dereferences the argument directly, so a null set throws here instead of in the
			// Duplicatas getter.
			this._duplicatas.MoveFirst();
		}

		#region Propriedades Privadas

		private DocumentosRecebidos Duplicatas
		{
			get
			{
				if (this._duplicatas == null)
				{
					throw new System.ArgumentNullException("Duplicata.");
				}
				return this._duplicatas;
			}
		}

		#endregion

		#region ControleNotaFiscalEletronicaDuplicata Members

		public override System.DateTime DataVencimento
		{
			get
			{
				return Duplicatas.CurrentObject.DataVencimentoDocumento;
			}
		}

		public override string Numero
		{
			get
			{
				return Duplicatas.CurrentObject.NumeroDocumento;
			}
		}

		public override decimal Valor
		{
			get
			{
				return Duplicatas.CurrentObject.ValorDocumentoReceber;
			}
		}

		public override void ProximoItem()
		{
			this.Duplicatas.MoveNext();
		}

		public override bool TemMaisItens()
		{
			// An empty set gives false at once; otherwise the result stays true until MoveNext
			// passes the last entry.
			return (
				this.Duplicatas.HasObjects &&
				!this.Duplicatas.IsAfterLast
			);
		}

		#endregion

	}
}
