using Telos.Server.Persistence;

namespace PelsaZa.SGE.Entidade
{
	/// <summary>
	/// An invoice series of a configuration: outgoing ("S"), incoming ("E") or forest products
	/// ("F"), with its next number.
	/// </summary>
	public class SerieNotaFiscal : TelosPersistentObject
	{
		public SerieNotaFiscal(TelosPersistenceBroker tpb) : base(tpb) { }

		public ConfiguracaoNotasFiscais ConfiguracaoNotaFiscal { get { return Referencia<ConfiguracaoNotasFiscais>(); } set { Atribuir(value); } }
		public string Serie { get { return Obter<string>(); } set { Atribuir(value); } }
		public string EntradaSaida { get { return Obter<string>(); } set { Atribuir(value); } }
		public int ProximoNumero { get { return Obter<int>(); } set { Atribuir(value); } }
		public ModeloImpressaoNF ModeloImpressao { get { return Referencia<ModeloImpressaoNF>(); } set { Atribuir(value); } }
		public const string ModeloImpressao_Name = "ModeloImpressao";

		/// <summary>
		/// The series as the reports show it: its text.
		/// </summary>
		public override string PsFormat()
		{
			return this.Serie;
		}
	}

	public class SeriesNotasFiscais : TelosPersistentCollection<SerieNotaFiscal>
	{
		public SeriesNotasFiscais(TelosPersistenceBroker tpb) : base(tpb) { }

		public void FilterByConfiguracaoNotaFiscal(params object[] argumentos) { Filtrar(argumentos); }
		public void FilterByEntradaSaida(params object[] argumentos) { Filtrar(argumentos); }
		public void SelectModeloImpressao(params object[] argumentos) { Selecionar(argumentos); }
	}
}
