/*
 * Loads one ItemNFEProduto by id and returns a DataSet holding copies of three tables: the item's
 * row table, its entry invoice's table and that invoice's supplier table, named "ItemNFEProduto",
 * "NotaFiscalEntrada" and "Credor". ObterItemNFE gives null for an unknown id, and the public
 * overload passes this on as a null DataSet.
 */
namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
	using System.Data;
	
	using PelsaZa.SGE.Entidade;
	using Telos.Server.Control;
	using Telos.Server.Persistence;

	public class ControleItemProdutoNotaFiscal :
		TelosControlSv
	{
		public ControleItemProdutoNotaFiscal(
			TelosPersistenceBroker tpb
			) : base(tpb)
		{
		}

		#region Obter ItemNFEProduto

		private ItemNFEProduto ObterItemNFE(int idItemNFEProduto)
		{
			ItemNFEProduto result = new ItemNFEProduto(telosPb);
			result.AutoID = idItemNFEProduto;
			
			// Setting AutoID alone loads nothing; Exists() decides whether the id matches a stored
			// item.
			if (!result.Exists())
			{
				result = null;
			}
			return result;
		}

		private DataSet ObterDataSetItemNFE(ItemNFEProduto item)
		{
			DataSet result = new DataSet();
			// Each copy is found as "Table" and renamed at once, so the next copy added under that
			// name does not clash with it.
			result.Tables.Add(item.TelosObjectRow.Table.Copy());
			result.Tables["Table"].TableName = "ItemNFEProduto";
		
			result.Tables.Add(item.NFEItem.TelosObjectRow.Table.Copy());
			result.Tables["Table"].TableName = "NotaFiscalEntrada";
		
			result.Tables.Add(item.NFEItem.Fornecedor.TelosObjectRow.Table.Copy());
			result.Tables["Table"].TableName = "Credor";
			
			return result;
		}

		public DataSet ObterDataSetItemNFE(int idItemNFEProduto)
		{
			// An unknown id yields null from ObterItemNFE, and then no DataSet.
			ItemNFEProduto item = ObterItemNFE(idItemNFEProduto);
			if (item == null)
			{
				return null;
			}
			return ObterDataSetItemNFE(item);
		}

		#endregion
	}
}
