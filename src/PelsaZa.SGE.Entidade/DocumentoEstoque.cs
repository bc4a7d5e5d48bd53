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
	}

	public class DocumentosEstoque : TelosPersistentCollection<DocumentoEstoque>
	{
		public DocumentosEstoque(TelosPersistenceBroker tpb) : base(tpb) { }
	}
}
