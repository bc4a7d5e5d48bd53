/*
 * Looks up the ICMS rate stored for an origin and destination state pair through the base class's
 * persistence broker. When no record exists for that pair, it falls back to 1.
 */
using System;
using Telos.Server.Persistence;
using Telos.Server.Control;
using OfficeManagerEntidade = PelsaZa.OfficeManager.Entidade;
using OfficeManagerSv = PelsaZa.OfficeManager.ControleSv;
using PelsaZa.SGE.Entidade;

namespace PelsaZa.SGE.NotasFiscais.ControleSv
{
    public class ControleICMSPorEstado:TelosControlSv
    {
        public ControleICMSPorEstado(TelosPersistenceBroker tpb) : base(tpb) { }
        public decimal ObterAliquotaICMSEntreEstados(OfficeManagerEntidade.Estado origem, OfficeManagerEntidade.Estado destino)
        {
            IcmsPorEstado eIcms = new IcmsPorEstado(this.telosPb);
            eIcms.EstadoOrigem = origem;
            eIcms.EstadoDestino = destino;

            // Exists decides between the stored rate and the fallback. Parsing with the invariant
            // culture yields decimal 1 whatever the server's locale.
            if (eIcms.Exists())
                return eIcms.ICMS;

            return Decimal.Parse("1", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
