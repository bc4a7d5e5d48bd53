// Stands in for the Telos framework: the base of the ERP's entity sets. A set gathers filters,
// joins to other sets, selected columns and sorts; LoadSet turns the whole tree of joined sets
// into one SELECT and walks the rows with a cursor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Telos.Server.Persistence.Sql;

namespace Telos.Server.Persistence.Sql
{
	public enum TELOS_JOIN_TYPE
	{
		INNER_JOIN,
		LEFT_JOIN
	}

	public enum TELOS_AGGREGATE_TYPE
	{
		SUM,
		MAX
	}
}

namespace Telos.Server.Persistence
{
	internal class TelosCondicao
	{
		public string Campo;
		public string Operador = "=";
		public object Valor;
		public string Conector = "AND";
		public int Abre;
		public int Fecha;
		// X IN (list) or X IN (SELECT ...) when set; Negada for NOT IN.
		public bool EmLista;
		public bool Negada;
	}

	internal class TelosJuncao
	{
		public string CampoLocal;
		public TELOS_JOIN_TYPE Tipo;
		public TelosPersistentCollection Alvo;
		public string CampoAlvo;
	}

	internal class TelosCampoSelecionado
	{
		public string Campo;
		public string Alias;
		public string Agregado;
	}

	internal class TelosOrdenacao
	{
		public string Campo;
		public bool Decrescente;
		public int Prioridade;
		public long Sequencia;
	}

	public abstract class TelosPersistentCollection : TelosPersistent, IEnumerable
	{
		private static long sequenciaOrdenacao;

		private Type tipoEntidade;
		internal List<TelosCondicao> Condicoes = new List<TelosCondicao>();
		internal List<TelosJuncao> Juncoes = new List<TelosJuncao>();
		internal ArrayList Selecionados = new ArrayList();
		internal List<TelosOrdenacao> Ordenacoes = new List<TelosOrdenacao>();
		internal string Agrupamento;
		internal bool TodosOsCampos;

		private DataTable tabela;
		private List<TelosPersistentObject> objetos = new List<TelosPersistentObject>();
		private int cursor;

		protected TelosPersistentCollection(TelosPersistenceBroker tpb, Type tipoEntidade) : base(tpb)
		{
			this.tipoEntidade = tipoEntidade;
		}

		protected override Type TipoEntidade
		{
			get { return this.tipoEntidade; }
		}

		#region montagem da consulta

		/// <summary>
		/// FilterByX(...) of an entity set: X = value (an entity by its AutoId, a text with % by
		/// LIKE, null by IS NULL); (TelosArrayList) IN; (set) INNER JOIN on X = set.AutoId;
		/// (TELOS_JOIN_TYPE, set) that join; (bool, list or set) IN or NOT IN, the set giving the
		/// column it selects; (operator, value); (level, connector, open, operator, value, close)
		/// for a bracketed group.
		/// </summary>
		protected void Filtrar(object[] argumentos, [CallerMemberName] string metodo = null)
		{
			this.Filtrar(metodo.Substring("FilterBy".Length), argumentos);
		}

		public void Filtrar(string campo, params object[] argumentos)
		{
			if (argumentos == null)
			{
				argumentos = new object[] { null };
			}
			campo = this.Meta.NomeDe(campo);
			TelosCondicao condicao = new TelosCondicao();
			condicao.Campo = campo;
			if (argumentos.Length == 1 && argumentos[0] is TelosPersistentCollection)
			{
				this.Juntar(campo, TELOS_JOIN_TYPE.INNER_JOIN, (TelosPersistentCollection)argumentos[0], TelosMetaDef.Chave);
				return;
			}
			if (argumentos.Length == 2 && argumentos[0] is TELOS_JOIN_TYPE)
			{
				this.Juntar(campo, (TELOS_JOIN_TYPE)argumentos[0], (TelosPersistentCollection)argumentos[1], TelosMetaDef.Chave);
				return;
			}
			if (argumentos.Length == 1)
			{
				condicao.Valor = argumentos[0];
				condicao.EmLista = argumentos[0] is ICollection;
			}
			else if (argumentos.Length == 2 && argumentos[0] is bool)
			{
				condicao.Valor = argumentos[1];
				condicao.EmLista = true;
				condicao.Negada = !(bool)argumentos[0];
			}
			else if (argumentos.Length == 2)
			{
				condicao.Operador = (string)argumentos[0];
				condicao.Valor = argumentos[1];
			}
			else
			{
				condicao.Conector = (string)argumentos[1];
				condicao.Abre = Convert.ToInt32(argumentos[2]);
				condicao.Operador = (string)argumentos[3];
				condicao.Valor = argumentos[4];
				condicao.Fecha = Convert.ToInt32(argumentos[5]);
			}
			this.Condicoes.Add(condicao);
		}

		/// <summary>
		/// Joins a set whose field campoConjunto matches this set's field campo.
		/// </summary>
		public void TelosFilterBy(short nivel, string conector, short abre, string campo, string operador,
			TELOS_JOIN_TYPE tipoJuncao, TelosPersistentCollection conjunto, string campoConjunto, short fecha)
		{
			this.Juntar(this.Meta.NomeDe(campo), tipoJuncao, conjunto, conjunto.Meta.NomeDe(campoConjunto));
		}

		private void Juntar(string campo, TELOS_JOIN_TYPE tipo, TelosPersistentCollection alvo, string campoAlvo)
		{
			TelosJuncao juncao = new TelosJuncao();
			juncao.CampoLocal = campo;
			juncao.Tipo = tipo;
			juncao.Alvo = alvo;
			juncao.CampoAlvo = campoAlvo;
			this.Juncoes.Add(juncao);
		}

		/// <summary>
		/// SortByX(), SortByX(descending) or SortByX(descending, priority): lower priorities
		/// first (a sort given none has priority 0), then in the order the sorts were asked for.
		/// </summary>
		protected void Ordenar(object[] argumentos, [CallerMemberName] string metodo = null)
		{
			TelosOrdenacao ordenacao = new TelosOrdenacao();
			ordenacao.Campo = this.Meta.NomeDe(metodo.Substring("SortBy".Length));
			ordenacao.Decrescente = argumentos.Length > 0 && (bool)argumentos[0];
			ordenacao.Prioridade = argumentos.Length > 1 ? Convert.ToInt32(argumentos[1]) : 0;
			ordenacao.Sequencia = System.Threading.Interlocked.Increment(ref sequenciaOrdenacao);
			this.Ordenacoes.Add(ordenacao);
		}

		/// <summary>
		/// SelectX() or SelectX(alias): the column, under the alias when given.
		/// </summary>
		protected void Selecionar(object[] argumentos, [CallerMemberName] string metodo = null)
		{
			this.TelosSelect(metodo.Substring("Select".Length), null, argumentos.Length > 0 ? (string)argumentos[0] : null);
		}

		public void TelosSelect(string campo, TELOS_AGGREGATE_TYPE agregado, bool distinto, string alias)
		{
			this.TelosSelect(campo, agregado.ToString(), alias);
		}

		private void TelosSelect(string campo, string agregado, string alias)
		{
			TelosCampoSelecionado selecionado = new TelosCampoSelecionado();
			selecionado.Campo = this.Meta.NomeDe(campo);
			selecionado.Agregado = agregado;
			selecionado.Alias = alias;
			this.Selecionados.Add(selecionado);
		}

		public void SelectAll()
		{
			this.TodosOsCampos = true;
		}

		public IList TelosSqlFields
		{
			get { return this.Selecionados; }
		}

		public void TelosGroupBy(string agrupamento)
		{
			this.Agrupamento = agrupamento;
		}

		/// <summary>
		/// Drops the filters, joins, columns, sorts and the loaded rows.
		/// </summary>
		public void Clear()
		{
			this.Condicoes.Clear();
			this.Juncoes.Clear();
			this.Selecionados.Clear();
			this.Ordenacoes.Clear();
			this.Agrupamento = null;
			this.TodosOsCampos = false;
			this.tabela = null;
			this.objetos.Clear();
			this.cursor = 0;
		}

		#endregion

		#region carga e cursor

		public void LoadSet()
		{
			this.tabela = TelosConsulta.Carregar(this.telosPb, this);
			this.tabela.TableName = this.Meta.TableName;
			DataSet conjunto = new DataSet();
			conjunto.Tables.Add(this.tabela);
			this.objetos.Clear();
			for (int i = 0; i < this.tabela.Rows.Count; i++)
			{
				this.objetos.Add(null);
			}
			this.cursor = 0;
		}

		public DataTable TelosObjectsTable
		{
			get
			{
				if (this.tabela == null)
				{
					this.LoadSet();
				}
				return this.tabela;
			}
		}

		public DataSet TelosObjectsSet
		{
			get { return this.TelosObjectsTable.DataSet; }
		}

		public int ObjectsCount
		{
			get { return this.objetos.Count; }
		}

		public bool HasObjects
		{
			get { return this.objetos.Count > 0; }
		}

		public bool IsAfterLast
		{
			get { return this.cursor >= this.objetos.Count; }
		}

		public void MoveFirst()
		{
			this.cursor = 0;
		}

		public void MoveNext()
		{
			if (this.cursor < this.objetos.Count)
			{
				this.cursor++;
			}
		}

		public void MoveLast()
		{
			this.cursor = Math.Max(0, this.objetos.Count - 1);
		}

		/// <summary>
		/// The object under the cursor; past the end, the last one; null for an empty set.
		/// </summary>
		protected TelosPersistentObject ObjetoCorrente
		{
			get
			{
				if (this.objetos.Count == 0)
				{
					return null;
				}
				return this.Objeto(Math.Min(this.cursor, this.objetos.Count - 1));
			}
		}

		protected TelosPersistentObject Objeto(int indice)
		{
			if (this.objetos[indice] == null)
			{
				TelosPersistentObject objeto = (TelosPersistentObject)Activator.CreateInstance(this.tipoEntidade, this.telosPb);
				objeto.AssociarLinha(this.tabela.Rows[indice]);
				this.objetos[indice] = objeto;
			}
			return this.objetos[indice];
		}

		public object CurrentObject
		{
			get { return this.ObjetoCorrente; }
		}

		/// <summary>
		/// Walks the set from its first object, moving the cursor.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for (this.cursor = 0; this.cursor < this.objetos.Count; this.cursor++)
			{
				yield return this.Objeto(this.cursor);
			}
		}

		public void DeleteSet(bool confirmar)
		{
			if (this.tabela == null)
			{
				this.LoadSet();
			}
			for (int i = 0; i < this.objetos.Count; i++)
			{
				this.Objeto(i).Delete();
			}
			this.LoadSet();
		}

		#endregion
	}

	public abstract class TelosPersistentCollection<T> : TelosPersistentCollection where T : TelosPersistentObject
	{
		protected TelosPersistentCollection(TelosPersistenceBroker tpb) : base(tpb, typeof(T))
		{
		}

		public new T CurrentObject
		{
			get { return (T)this.ObjetoCorrente; }
		}

		public T this[int indice]
		{
			get { return (T)this.Objeto(indice); }
		}
	}
}
