/*
 * Checks that ObterDataSetItemNFE returns one entry-note item together with its own note and that
 * note's supplier. The links are crossed (item 21 to note 10 to supplier 6, item 20 to note 11 to
 * supplier 5), so any wrong link shows up in the returned AutoIds. Exactly three tables come back,
 * and an unknown item gives null.
 */
using System.Data;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleItemProdutoNotaFiscalTests
	{
		[Fact]
		public void DataSetTrazOItemSuaNotaESeuFornecedor()
		{
			using (Ambiente ambiente = new Ambiente(@"
				INSERT INTO Credor (AutoId) VALUES (5), (6);
				INSERT INTO NotaFiscalEntrada (AutoId, Fornecedor) VALUES (10, 6), (11, 5);
				INSERT INTO ItemNFEProduto (AutoId, NFEItem) VALUES (20, 11), (21, 10);"))
			{
				DataSet item = new ControleItemProdutoNotaFiscal(ambiente.Tpb).ObterDataSetItemNFE(21);
				Assert.Equal(21, item.Tables["ItemNFEProduto"].Rows[0]["AutoId"]);
				Assert.Equal(10, item.Tables["NotaFiscalEntrada"].Rows[0]["AutoId"]);
				Assert.Equal(6, item.Tables["Credor"].Rows[0]["AutoId"]);
				Assert.Equal(3, item.Tables.Count);
				Assert.Null(new ControleItemProdutoNotaFiscal(ambiente.Tpb).ObterDataSetItemNFE(99));
			}
		}
	}
}
