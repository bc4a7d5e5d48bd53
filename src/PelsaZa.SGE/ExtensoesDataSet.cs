using System.Data;
using Telos.Server.Persistence;

namespace PelsaZa.SGE
{
	public static class ExtensoesDataSet
	{
		/// <summary>
		/// Marks the column of the dataset's tables as holding keys of the prototype's entity
		/// type, so the client can open that entity from it: the column's extended property
		/// "EKey" gets "Type_&lt;Namespace&gt;.&lt;Name&gt;".
		/// </summary>
		public static void AdicionarParametroEKey(this DataSet conjunto, TelosPersistent prototipo, string coluna)
		{
			foreach (DataTable tabela in conjunto.Tables)
			{
				if (tabela.Columns.Contains(coluna))
				{
					tabela.Columns[coluna].ExtendedProperties["EKey"] = "Type_" + prototipo.TypeDef.Namespace + "." + prototipo.TypeDef.Name;
				}
			}
		}
	}
}
