using System;
using PelsaZa.SGE.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleNotaFiscalEntradaTests
	{
		// Invoice 1: material 1 into storeroom 1 (which holds 10 at 10.00) at cost 300, material 2
		// into storeroom 2 at its value 200 (no cost worked out).
		private const string Dados = @"
			INSERT INTO Empresa (AutoId, Codigo) VALUES (1, '01');
			INSERT INTO Almoxarifado (AutoId) VALUES (1), (2);
			INSERT INTO Material (AutoId, Codigo) VALUES (1, 'M1'), (2, 'M2');
			INSERT INTO SaldoEstoque (MaterialSaldo, AlmoxarifadoSaldo, Quantidade, ValorTotal, CustoMedio) VALUES (1, 1, 10, 100, 10);
			INSERT INTO NotaFiscalEntrada (AutoId, Numero, Serie, StatusNota, DataRecebimento, ValorTotal) VALUES (1, 123, '1', 'L', '2024-03-05', 500);
			INSERT INTO ItemNFEProduto (AutoId, NFEItem, MaterialItem, AlmoxarifadoItem, Quantidade, ValorTotal, CustoTotal) VALUES
				(1, 1, 1, 1, 10, 200, 300), (2, 1, 2, 2, 4, 200, 0);";

		private static string Saldo(Ambiente ambiente, int material)
		{
			return Convert.ToString(ambiente.Valor("SELECT Quantidade || '/' || ValorTotal || '/' || CustoMedio FROM SaldoEstoque WHERE MaterialSaldo = " + material));
		}

		[Fact]
		public void MovimentacaoDeEstoqueEntraEEstornaPelosDocumentos()
		{
			using (Ambiente ambiente = new Ambiente(Dados))
			{
				ControleNotaFiscal controle = new ControleNotaFiscal(ambiente.Tpb);
				controle.GerarMovimentacaoNFE(controle.ObterNFE(1));
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
				Assert.Equal("4/200/50", Saldo(ambiente, 2));
				Assert.Equal(2L, ambiente.Valor("SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE r JOIN ItemDocumentoEstoque i ON i.AutoId = r.ItemEstoqueDestino AND i.Documento = 1"));

				controle.EstornarMovimentacaoEstoque(controle.ObterNFE(1));
				Assert.Equal("10/100/10", Saldo(ambiente, 1));
				Assert.Equal("0/0/50", Saldo(ambiente, 2));
				Assert.Equal(1L, ambiente.Valor("SELECT Estornado FROM DocumentoEstoque WHERE AutoId = 1"));
				Assert.Equal(0L, ambiente.Valor("SELECT COUNT(*) FROM RelacaoItemEstoqueItemNFE"));

				// Once material 2 has been consumed, the entry can no longer be reversed: code 4,
				// nothing changed.
				controle.GerarMovimentacaoNFE(controle.ObterNFE(1));
				ambiente.Executar("UPDATE SaldoEstoque SET Quantidade = 1 WHERE MaterialSaldo = 2");
				Exception erro = Assert.ThrowsAny<Exception>(() => controle.EstornarMovimentacaoEstoque(controle.ObterNFE(1)));
				Assert.StartsWith("O documento de estoque não pode ser estornado: o saldo do material M2", erro.Message);
				Assert.Equal("20/400/20", Saldo(ambiente, 1));
				Assert.Equal(0L, ambiente.Valor("SELECT Estornado FROM DocumentoEstoque WHERE AutoId = 2"));
			}
		}
	}
}
