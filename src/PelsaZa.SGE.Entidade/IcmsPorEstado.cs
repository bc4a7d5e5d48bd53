/*
 * Persists the ICMS rate from one origin state to one destination state. Both references share the
 * Estado type, so each must be set on its own property, and ICMS is a bare decimal.
 */
using Telos.Server.Persistence;
using PelsaZa.OfficeManager.Entidade;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// ICMS rate from one state to another.
	/// </summary>
	public class IcmsPorEstado : TelosPersistentObject
	{
		public IcmsPorEstado(TelosPersistenceBroker tpb) : base(tpb) { }

		public Estado EstadoOrigem { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		public Estado EstadoDestino { get { return Referencia<Estado>(); } set { Atribuir(value); } }
		public decimal ICMS { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}
}
