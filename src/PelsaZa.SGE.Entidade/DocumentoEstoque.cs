using System;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A stock document: a movement in ("E") or out ("S") of materials, with its items; Estornado
	/// once it was reversed.
	/// </summary>
	public class DocumentoEstoque : TelosPersistentObject
	{
		public DocumentoEstoque(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Tipo { get { return Obter<string>(); } set { Atribuir(value); } }
		public DateTime DataDocumento { get { return Obter<DateTime>(); } set { Atribuir(value); } }
		public string Historico { get { return Obter<string>(); } set { Atribuir(value); } }
		public bool Estornado { get { return Obter<bool>(); } set { Atribuir(value); } }
	}
}
