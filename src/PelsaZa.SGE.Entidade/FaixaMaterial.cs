/*
 * Stores, as a persisted row, the allowed minimum and maximum of one element for a material. A
 * typed collection lets callers filter those rows by element or material and select the element or
 * either bound.
 */
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// A chemical range of a material: the minimum and maximum of one element.
	/// </summary>
	public class FaixaMaterial : TelosPersistentObject
	{
		public FaixaMaterial(TelosPersistenceBroker tpb) : base(tpb) { }

		public Material MaterialFaixaLote { get { return Referencia<Material>(); } set { Atribuir(value); } }
		public ElementoQuimico ElementoFaixaLote { get { return Referencia<ElementoQuimico>(); } set { Atribuir(value); } }
		/// <summary>
		/// Minimo and Maximo are plain decimals, and neither setter compares them, so a range of 5
		/// to 2 is stored as given.
		/// </summary>
		public decimal Minimo { get { return Obter<decimal>(); } set { Atribuir(value); } }
		public decimal Maximo { get { return Obter<decimal>(); } set { Atribuir(value); } }
	}

	public class FaixasMaterial : TelosPersistentCollection<FaixaMaterial>
	{
		public FaixasMaterial(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByElementoFaixaLote(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByMaterialFaixaLote(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectElementoFaixaLote(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectMaximo(params object[] argumentos) { Selecionar(argumentos); }
		public void SelectMinimo(params object[] argumentos) { Selecionar(argumentos); }
	}
}
