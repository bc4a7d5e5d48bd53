using System;
using System.IO;
using System.Threading;
using Microsoft.Data.Sqlite;
using Telos.Context;
using Telos.Server.Persistence;

namespace NotasFiscais.Testes
{
	/// <summary>
	/// What the start does before a call: a database with the schema and the test's data, a
	/// session of user ADMIN in company 01, the application folder and the pt-BR culture.
	/// </summary>
	public sealed class Ambiente : IDisposable
	{
		public readonly SqliteConnection Conexao;
		public readonly TelosPersistenceBroker Tpb;

		public Ambiente(string dados)
		{
			Thread.CurrentThread.CurrentCulture = global::NotasFiscais.Program.CulturaDoServidor();
			this.Conexao = new SqliteConnection("Data Source=:memory:");
			this.Conexao.Open();
			this.Executar(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Banco", "schema.sql")));
			this.Executar(dados);
			TelosSessionContext sessao = new TelosSessionContext("ADMIN", "01", new TelosApplicationContext(AppContext.BaseDirectory));
			this.Tpb = new TelosPersistenceBroker(this.Conexao, sessao);
		}

		public void Executar(string sql)
		{
			using (SqliteCommand comando = this.Conexao.CreateCommand())
			{
				comando.CommandText = sql;
				comando.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The first column of the first row; the values are the parameters @p0, @p1...
		/// </summary>
		public object Valor(string sql, params object[] valores)
		{
			using (SqliteCommand comando = this.Conexao.CreateCommand())
			{
				comando.CommandText = sql;
				for (int i = 0; i < valores.Length; i++)
				{
					comando.Parameters.AddWithValue("@p" + i, valores[i]);
				}
				return comando.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			this.Conexao.Dispose();
		}
	}
}
