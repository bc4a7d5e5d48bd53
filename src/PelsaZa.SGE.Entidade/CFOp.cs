/*
 * Declares the fiscal operation code record, its field-name constant and metadata accessor, and a
 * collection that selects by code.
 */
using Telos.Server;
using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// Fiscal operation code (CFOP).
	/// </summary>
	public class CFOp : TelosPersistentObject
	{
		public CFOp(TelosPersistenceBroker tpb) : base(tpb) { }

		public string Codigo { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Descricao { get { return Obter<string>(); } set { Atribuir(value); } }
		public string Tipo { get { return Obter<string>(); } set { Atribuir(value); } }
		/// <summary>
		/// Holds the field name as a string literal, so it has to be changed by hand if the Codigo
		/// property is renamed.
		/// </summary>
		public const string Codigo_Name = "Codigo";

		/// <summary>
		/// Ignores its thread argument and looks the metadata up by the CFOp type alone.
		/// </summary>
		public static TelosMetaDef MetaDef(TelosThread thread)
		{
			return TelosMetaDef.Obter(typeof(CFOp));
		}
	}

	public class CFOps : TelosPersistentCollection<CFOp>
	{
		public CFOps(TelosPersistenceBroker tpb) : base(tpb) { }

		public void SelectCodigo(params object[] argumentos) { Selecionar(argumentos); }
	}
}
