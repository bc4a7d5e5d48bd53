// Stands in for the Telos framework: the persistence broker, here over one SQLite connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;
using Telos.Context;

namespace Telos.Server.Persistence
{
	/// <summary>
	/// Holds the open connection and the session. Every command runs in the open transaction, if
	/// any; a transaction begun inside another joins it, and only the outermost commit commits.
	/// </summary>
	public class TelosPersistenceBroker
	{
		private SqliteConnection conexao;
		private TelosThread thread;
		private TelosTransaction transacao;

		public TelosPersistenceBroker(SqliteConnection conexao, TelosSessionContext sessao)
		{
			this.conexao = conexao;
			this.thread = new TelosThread(sessao);
			// Before the first BeginTransaction there is a closed transaction, whose Commit and
			// RollBack do nothing, as callers roll back on errors raised before they began one.
			this.transacao = new TelosTransaction(null);
			this.transacao.Encerrada = true;
		}

		public TelosThread Thread
		{
			get { return this.thread; }
		}

		public TelosSessionContext Session
		{
			get { return this.thread.Session; }
		}

		public TelosTransaction Transaction
		{
			get { return this.transacao; }
		}

		public void BeginTransaction()
		{
			if (this.transacao == null || this.transacao.Encerrada)
			{
				this.transacao = new TelosTransaction(this.conexao.BeginTransaction());
			}
			else
			{
				this.transacao.Profundidade++;
			}
		}

		internal SqliteCommand CriarComando(string sql, List<object> parametros)
		{
			SqliteCommand comando = this.conexao.CreateCommand();
			comando.CommandText = sql;
			if (this.transacao != null && !this.transacao.Encerrada)
			{
				comando.Transaction = this.transacao.Transacao;
			}
			for (int i = 0; i < parametros.Count; i++)
			{
				comando.Parameters.AddWithValue("@p" + i, ValorParametro(parametros[i]));
			}
			return comando;
		}

		public int Executar(string sql, List<object> parametros)
		{
			using (SqliteCommand comando = this.CriarComando(sql, parametros))
			{
				return comando.ExecuteNonQuery();
			}
		}

		public object ExecutarEscalar(string sql, List<object> parametros)
		{
			using (SqliteCommand comando = this.CriarComando(sql, parametros))
			{
				return comando.ExecuteScalar();
			}
		}

		/// <summary>
		/// The value as SQLite stores it: dates as yyyy-MM-dd HH:mm:ss text, booleans as 0 and 1,
		/// decimals as real numbers, an entity as its AutoId.
		/// </summary>
		internal static object ValorParametro(object valor)
		{
			if (valor == null)
			{
				return DBNull.Value;
			}
			if (valor is TelosPersistentObject)
			{
				return ((TelosPersistentObject)valor).AutoId;
			}
			if (valor is DateTime)
			{
				return ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if (valor is bool)
			{
				return (bool)valor ? 1 : 0;
			}
			if (valor is decimal)
			{
				return (double)(decimal)valor;
			}
			if (valor is Enum)
			{
				return Convert.ToInt32(valor);
			}
			return valor;
		}
	}

	public class TelosTransaction
	{
		internal SqliteTransaction Transacao;
		internal int Profundidade;
		internal bool Encerrada;

		internal TelosTransaction(SqliteTransaction transacao)
		{
			this.Transacao = transacao;
		}

		public void Commit()
		{
			if (this.Encerrada)
			{
				return;
			}
			if (this.Profundidade > 0)
			{
				this.Profundidade--;
				return;
			}
			this.Transacao.Commit();
			this.Encerrada = true;
		}

		public void RollBack()
		{
			if (this.Encerrada)
			{
				return;
			}
			this.Transacao.Rollback();
			this.Encerrada = true;
		}
	}
}
