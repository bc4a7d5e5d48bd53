/*
 * Checks the interstate ICMS rate lookup. Each registered origin–destination row applies in one
 * direction only, giving 12 from state 1 to 2 and 7 back. A pair with no row, state 1 to 3, gives
 * 1.
 */
using PelsaZa.OfficeManager.Entidade;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Xunit;

namespace NotasFiscais.Testes
{
	public class ControleICMSPorEstadoTests
	{
		[Fact]
		public void AliquotaDoParCadastradoOuUm()
		{
			using (Ambiente ambiente = new Ambiente(@"
				INSERT INTO Estado (AutoId) VALUES (1), (2), (3);
				INSERT INTO IcmsPorEstado (EstadoOrigem, EstadoDestino, ICMS) VALUES (1, 2, 12), (2, 1, 7);"))
			{
				Estado mg = new Estado(ambiente.Tpb);
				mg.Load(1);
				Estado sp = new Estado(ambiente.Tpb);
				sp.Load(2);
				Estado ba = new Estado(ambiente.Tpb);
				ba.Load(3);
				ControleICMSPorEstado controle = new ControleICMSPorEstado(ambiente.Tpb);
				Assert.Equal(12m, controle.ObterAliquotaICMSEntreEstados(mg, sp));
				Assert.Equal(7m, controle.ObterAliquotaICMSEntreEstados(sp, mg));
				// State 3 has no IcmsPorEstado row with state 1, so the fallback value 1 is
				// returned.
				Assert.Equal(1m, controle.ObterAliquotaICMSEntreEstados(mg, ba));
			}
		}
	}
}
