using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A variant of a material, with its chemical ranges.
	/// </summary>
	public class Variante : TelosPersistentObject
	{
		public Variante(TelosPersistenceBroker tpb) : base(tpb) { }

		public FaixasVariante FaixasVariante { get { return Colecao<FaixasVariante>("VarianteFaixa"); } }
	}
}
