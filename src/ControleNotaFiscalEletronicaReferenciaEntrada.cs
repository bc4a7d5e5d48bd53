/*
 * Exposes the notes referenced by an incoming invoice one at a time, through a cursor that the
 * constructor puts on the first note. It is read in a loop: TemMaisItens says whether a current
 * note exists, the properties read from that note, and ProximoItem moves on.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv {
	using System;
	using PelsaZa.SGE.Entidade;
	using Telos.Server.Persistence;

	public class ControleNotaFiscalEletronicaReferenciaEntrada : ControleNotaFiscalEletronicaReferencia {
		private NotasFiscaisEntradaReferencia _notasFiscais = null;

		public ControleNotaFiscalEletronicaReferenciaEntrada(TelosPersistenceBroker tpb, NotasFiscaisEntradaReferencia notasFiscais) : base(tpb) {
			this._notasFiscais = notasFiscais;
			this._notasFiscais.MoveFirst();
		}

		private NotasFiscaisEntradaReferencia  NotasFiscais {
			get {
				if (this._notasFiscais == null) {
					throw new System.ArgumentNullException("Notas Fiscais.");				
				}

				return this._notasFiscais;
			}
		}

		public override string ChaveAcessoNFe {
			// Removes every occurrence of the text "NFe" from the stored key, so a key stored with
			// that prefix is returned without it.
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.ChaveAcessoNFe.Replace("NFe", ""); }
		}

		public override DateTime DataEmissao {
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.DataEmissao; }
		}

		public override string EmitenteCNPJ {
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.EmpresaNota.Pessoa.CNP; }
		}

		public override string EmitenteCodigoUF {
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.EmpresaNota.Pessoa.EnderecoPessoa.EstadoEndereco.CodigoIBGE; }
		}

		public override string Modelo {
			get { return "01"; }
		}

		public override int Numero {
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.Numero; }
		}

		public override string Serie {
			get { return this.NotasFiscais.CurrentObject.NotaFiscalReferencia.Serie; }
		}

		public override void ProximoItem() {
			this.NotasFiscais.MoveNext();
		}

		/// <summary>
		/// False both for an empty collection and once the cursor has moved past the last note.
		/// </summary>
		public override bool TemMaisItens() {
			return this.NotasFiscais.HasObjects && !this.NotasFiscais.IsAfterLast;
		}
	}
}
