// Stands in for the Telos framework: turns a set and the sets joined to it into one SELECT, with
// every value as a parameter, and reads the rows into a table typed after the entities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Data.Sqlite;
using Telos.Server.Persistence.Sql;

namespace Telos.Server.Persistence
{
	internal class TelosConsulta
	{
		private Dictionary<TelosPersistentCollection, string> apelidos = new Dictionary<TelosPersistentCollection, string>();
		private Dictionary<string, int> ocorrencias = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		private List<TelosPersistentCollection> ordem = new List<TelosPersistentCollection>();
		private List<object> parametros;
		private StringBuilder origem = new StringBuilder();

		private TelosConsulta(List<object> parametros)
		{
			this.parametros = parametros;
		}

		public static DataTable Carregar(TelosPersistenceBroker tpb, TelosPersistentCollection conjunto)
		{
			List<object> parametros = new List<object>();
			List<string> nomes = new List<string>();
			List<Type> tipos = new List<Type>();
			string sql = new TelosConsulta(parametros).Montar(conjunto, nomes, tipos);
			return Ler(tpb, sql, parametros, nomes, tipos);
		}

		public static DataTable Ler(TelosPersistenceBroker tpb, string sql, List<object> parametros, IList<string> nomes, TelosMetaDef meta)
		{
			List<Type> tipos = new List<Type>();
			foreach (string nome in nomes)
			{
				tipos.Add(meta.TipoDe(nome));
			}
			return Ler(tpb, sql, parametros, nomes, tipos);
		}

		private static DataTable Ler(TelosPersistenceBroker tpb, string sql, List<object> parametros, IList<string> nomes, IList<Type> tipos)
		{
			DataTable tabela = new DataTable();
			for (int i = 0; i < nomes.Count; i++)
			{
				string nome = nomes[i];
				for (int n = 1; tabela.Columns.Contains(nome); n++)
				{
					nome = nomes[i] + n;
				}
				tabela.Columns.Add(nome, tipos[i] ?? typeof(string));
			}
			using (SqliteCommand comando = tpb.CriarComando(sql, parametros))
			using (SqliteDataReader leitor = comando.ExecuteReader())
			{
				while (leitor.Read())
				{
					DataRow linha = tabela.NewRow();
					for (int i = 0; i < tabela.Columns.Count; i++)
					{
						linha[i] = TelosMetaDef.Converter(leitor.GetValue(i), tabela.Columns[i].DataType);
					}
					tabela.Rows.Add(linha);
				}
			}
			tabela.AcceptChanges();
			return tabela;
		}

		/// <summary>
		/// A table's first occurrence keeps its real name, so raw SQL may name it; later ones get
		/// aliases.
		/// </summary>
		private string Apelidar(TelosPersistentCollection conjunto)
		{
			string tabela = conjunto.Meta.TableName;
			int vezes;
			this.ocorrencias.TryGetValue(tabela, out vezes);
			this.ocorrencias[tabela] = vezes + 1;
			string apelido = vezes == 0 ? tabela : tabela + "_" + (vezes + 1);
			this.apelidos[conjunto] = apelido;
			this.ordem.Add(conjunto);
			return apelido;
		}

		private void Juntar(TelosPersistentCollection conjunto)
		{
			string apelido = this.apelidos[conjunto];
			foreach (TelosJuncao juncao in conjunto.Juncoes)
			{
				if (this.apelidos.ContainsKey(juncao.Alvo))
				{
					continue;
				}
				string apelidoAlvo = this.Apelidar(juncao.Alvo);
				this.origem.Append(juncao.Tipo == TELOS_JOIN_TYPE.LEFT_JOIN ? " LEFT JOIN " : " INNER JOIN ")
					.Append(Tabela(juncao.Alvo, apelidoAlvo))
					.Append(" ON ").Append(apelido).Append('.').Append(juncao.CampoLocal)
					.Append(" = ").Append(apelidoAlvo).Append('.').Append(juncao.CampoAlvo);
				this.Juntar(juncao.Alvo);
			}
		}

		private static string Tabela(TelosPersistentCollection conjunto, string apelido)
		{
			string tabela = conjunto.Meta.TableName;
			return apelido == tabela ? tabela : tabela + " AS " + apelido;
		}

		private string Montar(TelosPersistentCollection principal, List<string> nomes, List<Type> tipos)
		{
			string apelidoPrincipal = this.Apelidar(principal);
			this.origem.Append(Tabela(principal, apelidoPrincipal));
			this.Juntar(principal);

			List<string> colunas = new List<string>();
			if (principal.Selecionados.Count == 0 || principal.TodosOsCampos)
			{
				foreach (string coluna in principal.Meta.Colunas)
				{
					colunas.Add(apelidoPrincipal + "." + coluna);
					nomes.Add(coluna);
					tipos.Add(principal.Meta.TipoDe(coluna));
				}
			}
			string filtro = this.Filtro();
			List<TelosOrdenacao> ordenacoes = new List<TelosOrdenacao>();
			Dictionary<TelosOrdenacao, string> apelidoOrdenacao = new Dictionary<TelosOrdenacao, string>();
			foreach (TelosPersistentCollection conjunto in this.ordem)
			{
				string apelido = this.apelidos[conjunto];
				foreach (TelosCampoSelecionado selecionado in conjunto.Selecionados)
				{
					string expressao = apelido + "." + selecionado.Campo;
					colunas.Add(selecionado.Agregado == null ? expressao : selecionado.Agregado + "(" + expressao + ")");
					nomes.Add(selecionado.Alias ?? selecionado.Campo);
					tipos.Add(selecionado.Agregado == null ? conjunto.Meta.TipoDe(selecionado.Campo)
						: typeof(decimal));
				}
				foreach (TelosOrdenacao ordenacao in conjunto.Ordenacoes)
				{
					ordenacoes.Add(ordenacao);
					apelidoOrdenacao[ordenacao] = apelido;
				}
			}
			ordenacoes.Sort(delegate(TelosOrdenacao a, TelosOrdenacao b)
			{
				int comparacao = a.Prioridade.CompareTo(b.Prioridade);
				return comparacao != 0 ? comparacao : a.Sequencia.CompareTo(b.Sequencia);
			});

			StringBuilder sql = new StringBuilder("SELECT ");
			sql.Append(colunas.Count == 0 ? apelidoPrincipal + "." + TelosMetaDef.Chave : string.Join(", ", colunas));
			sql.Append(" FROM ").Append(this.origem);
			if (filtro.Length > 0)
			{
				sql.Append(" WHERE ").Append(filtro);
			}
			if (!string.IsNullOrEmpty(principal.Agrupamento))
			{
				sql.Append(" GROUP BY ").Append(principal.Agrupamento);
			}
			for (int i = 0; i < ordenacoes.Count; i++)
			{
				sql.Append(i == 0 ? " ORDER BY " : ", ").Append(apelidoOrdenacao[ordenacoes[i]]).Append('.').Append(ordenacoes[i].Campo);
				sql.Append(ordenacoes[i].Decrescente ? " DESC" : "");
			}
			if (colunas.Count == 0)
			{
				nomes.Add(TelosMetaDef.Chave);
				tipos.Add(typeof(int));
			}
			return sql.ToString();
		}

		private string Parametro(object valor)
		{
			this.parametros.Add(valor);
			return "@p" + (this.parametros.Count - 1);
		}

		private string Condicao(string apelido, TelosCondicao condicao)
		{
			string coluna = apelido + "." + condicao.Campo;
			if (condicao.EmLista)
			{
				string operadorLista = condicao.Negada ? " NOT IN (" : " IN (";
				TelosPersistentCollection subconsulta = condicao.Valor as TelosPersistentCollection;
				if (subconsulta != null)
				{
					TelosConsulta interna = new TelosConsulta(this.parametros);
					TelosCampoSelecionado selecionado = subconsulta.Selecionados.Count > 0 ? (TelosCampoSelecionado)subconsulta.Selecionados[0] : null;
					return coluna + operadorLista + interna.MontarSubconsulta(subconsulta, selecionado == null ? TelosMetaDef.Chave : selecionado.Campo) + ")";
				}
				List<string> itens = new List<string>();
				foreach (object item in (IEnumerable)condicao.Valor)
				{
					itens.Add(this.Parametro(TelosPersistenceBroker.ValorParametro(item)));
				}
				return coluna + operadorLista + string.Join(", ", itens) + ")";
			}
			string operador = condicao.Operador == "!=" ? "<>" : condicao.Operador.ToUpperInvariant();
			object valor = condicao.Valor;
			if (valor == null)
			{
				if (operador == "=")
				{
					return coluna + " IS NULL";
				}
				if (operador == "<>")
				{
					return coluna + " IS NOT NULL";
				}
			}
			if (operador == "=" && valor is string && ((string)valor).Contains("%"))
			{
				operador = "LIKE";
			}
			return coluna + " " + operador + " " + this.Parametro(TelosPersistenceBroker.ValorParametro(valor));
		}

		/// <summary>
		/// The conditions of every set of the query, in the WHERE clause, so that a filter on a
		/// joined set restricts the main rows, left-joined ones too.
		/// </summary>
		private string Filtro()
		{
			StringBuilder filtro = new StringBuilder();
			foreach (TelosPersistentCollection conjunto in this.ordem)
			{
				foreach (TelosCondicao condicao in conjunto.Condicoes)
				{
					if (filtro.Length > 0)
					{
						filtro.Append(' ').Append(string.IsNullOrEmpty(condicao.Conector) ? "AND" : condicao.Conector).Append(' ');
					}
					filtro.Append('(', condicao.Abre).Append(this.Condicao(this.apelidos[conjunto], condicao)).Append(')', condicao.Fecha);
				}
			}
			return filtro.ToString();
		}

		private string MontarSubconsulta(TelosPersistentCollection conjunto, string campo)
		{
			string apelido = this.Apelidar(conjunto);
			this.origem.Append(Tabela(conjunto, apelido));
			this.Juntar(conjunto);
			string filtro = this.Filtro();
			return "SELECT " + apelido + "." + campo + " FROM " + this.origem + (filtro.Length > 0 ? " WHERE " + filtro : "");
		}
	}
}
