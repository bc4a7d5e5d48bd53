// Stands in for the Telos framework: the base of the ERP's entities. An entity holds one row of
// its table (TelosObjectRow); its properties read and write that row by column name.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Telos.Server.Persistence
{
	public abstract class TelosPersistent
	{
		protected TelosPersistenceBroker telosPb;

		protected TelosPersistent(TelosPersistenceBroker tpb)
		{
			this.telosPb = tpb;
		}

		/// <summary>
		/// The entity type this object or set holds.
		/// </summary>
		protected abstract Type TipoEntidade { get; }

		public TelosTypeDef TypeDef
		{
			get { return new TelosTypeDef(this.TipoEntidade); }
		}

		internal TelosMetaDef Meta
		{
			get { return TelosMetaDef.Obter(this.TipoEntidade); }
		}
	}

	public abstract class TelosPersistentObject : TelosPersistent
	{
		public const string AutoId_Name = TelosMetaDef.Chave;

		private DataRow linha;
		// The whole row, read when linha came from a set that did not select the column asked for.
		private DataRow linhaCompleta;
		private bool persistente;
		private bool pendente;
		private Dictionary<string, bool> alterados = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, TelosPersistentObject> referencias = new Dictionary<string, TelosPersistentObject>();
		private Dictionary<string, TelosPersistentCollection> colecoes = new Dictionary<string, TelosPersistentCollection>();

		protected TelosPersistentObject(TelosPersistenceBroker tpb) : base(tpb)
		{
			this.linha = this.NovaLinha();
		}

		protected override Type TipoEntidade
		{
			get { return this.GetType(); }
		}

		#region chave e registro

		public int AutoId
		{
			get
			{
				object valor = this.CelulaDe(this.linha, TelosMetaDef.Chave);
				if (valor == null && this.linhaCompleta != null)
				{
					valor = this.CelulaDe(this.linhaCompleta, TelosMetaDef.Chave);
				}
				return valor == null ? 0 : Convert.ToInt32(valor);
			}
			set
			{
				this.Atribuir(value, TelosMetaDef.Chave);
			}
		}

		public DateTime TelosRgDt
		{
			get { return this.Obter<DateTime>(); }
		}

		public string TelosRgUs
		{
			get { return this.Obter<string>(); }
		}

		/// <summary>
		/// The entity's key field, as text.
		/// </summary>
		public string EKey
		{
			get { return this.AutoId.ToString(); }
		}

		public virtual string PsFormat()
		{
			return this.EKey;
		}

		public override string ToString()
		{
			return this.PsFormat();
		}

		public DataRow TelosObjectRow
		{
			get
			{
				this.CarregarPendente();
				return this.linha;
			}
		}

		public bool IsPersistent
		{
			get { return this.persistente || this.pendente; }
		}

		public object GetSProperty(string nome)
		{
			this.CarregarPendente();
			DataRow origem = this.LinhaCom(nome);
			object valor = origem == null ? null : origem[nome];
			return valor is DBNull ? null : valor;
		}

		#endregion

		#region leitura e gravação das propriedades

		protected T Obter<T>([CallerMemberName] string nome = null)
		{
			object valor = this.Ler(nome);
			if (valor is DBNull)
			{
				// A NULL text reads as empty, as the callers call its methods directly.
				return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
			}
			if (typeof(T).IsEnum)
			{
				return (T)Enum.ToObject(typeof(T), Convert.ToInt32(valor));
			}
			return (T)TelosMetaDef.Converter(valor, typeof(T));
		}

		/// <summary>
		/// The referenced entity, read on first use by the key in this row; null when the key is
		/// null.
		/// </summary>
		protected T Referencia<T>([CallerMemberName] string nome = null) where T : TelosPersistentObject
		{
			object valor = this.Ler(nome);
			TelosPersistentObject referencia;
			if (this.referencias.TryGetValue(nome, out referencia))
			{
				if ((valor is DBNull && referencia.AutoId == 0) || (!(valor is DBNull) && referencia.AutoId == Convert.ToInt32(valor)))
				{
					return (T)referencia;
				}
			}
			if (valor is DBNull)
			{
				return null;
			}
			T novo = (T)Activator.CreateInstance(typeof(T), this.telosPb);
			novo.linha[TelosMetaDef.Chave] = Convert.ToInt32(valor);
			novo.pendente = true;
			this.referencias[nome] = novo;
			return novo;
		}

		/// <summary>
		/// The child set whose foreign key campoFilho holds this entity, loaded on first use.
		/// </summary>
		protected T Colecao<T>(string campoFilho, [CallerMemberName] string nome = null) where T : TelosPersistentCollection
		{
			TelosPersistentCollection colecao;
			if (!this.colecoes.TryGetValue(nome, out colecao))
			{
				colecao = (T)Activator.CreateInstance(typeof(T), this.telosPb);
				colecao.Filtrar(campoFilho, this);
				colecao.LoadSet();
				this.colecoes[nome] = colecao;
			}
			return (T)colecao;
		}

		protected void Atribuir(object valor, [CallerMemberName] string nome = null)
		{
			this.CarregarPendente();
			DataRow destino = this.LinhaCom(nome);
			if (destino == null)
			{
				this.linhaCompleta = this.linhaCompleta ?? this.NovaLinha();
				destino = this.linhaCompleta;
			}
			TelosPersistentObject referencia = valor as TelosPersistentObject;
			if (referencia != null)
			{
				this.referencias[nome] = referencia;
				destino[nome] = referencia.AutoId == 0 ? (object)DBNull.Value : referencia.AutoId;
			}
			else
			{
				this.referencias.Remove(nome);
				destino[nome] = valor == null ? DBNull.Value : TelosMetaDef.Converter(valor.GetType().IsEnum ? Convert.ToInt32(valor) : valor, destino.Table.Columns[nome].DataType);
			}
			this.alterados[nome] = true;
		}

		private object Ler(string nome)
		{
			this.CarregarPendente();
			DataRow origem = this.LinhaCom(nome);
			return origem == null ? DBNull.Value : origem[nome];
		}

		private object CelulaDe(DataRow origem, string nome)
		{
			if (!origem.Table.Columns.Contains(nome) || origem[nome] is DBNull)
			{
				return null;
			}
			return origem[nome];
		}

		/// <summary>
		/// The row that holds the column: this row, or else the whole row read by the key.
		/// </summary>
		private DataRow LinhaCom(string nome)
		{
			if (this.linha.Table.Columns.Contains(nome))
			{
				return this.linha;
			}
			if (this.linhaCompleta == null && this.AutoId != 0 && this.Meta.TipoDe(nome) != null)
			{
				this.linhaCompleta = this.Procurar(TelosMetaDef.Chave + " = @p0", new List<object>(new object[] { this.AutoId }));
			}
			if (this.linhaCompleta != null && this.linhaCompleta.Table.Columns.Contains(nome))
			{
				return this.linhaCompleta;
			}
			return null;
		}

		#endregion

		#region persistência

		public bool Exists()
		{
			this.CarregarPendente();
			this.SincronizarReferencias();
			List<object> parametros = new List<object>();
			StringBuilder criterio = new StringBuilder();
			if (this.AutoId != 0)
			{
				criterio.Append(TelosMetaDef.Chave + " = @p0");
				parametros.Add(this.AutoId);
			}
			else
			{
				foreach (string nome in this.alterados.Keys)
				{
					if (criterio.Length > 0)
					{
						criterio.Append(" AND ");
					}
					object valor = this.Ler(nome);
					if (valor is DBNull)
					{
						criterio.Append(this.Meta.NomeDe(nome) + " IS NULL");
					}
					else
					{
						criterio.Append(this.Meta.NomeDe(nome) + " = @p" + parametros.Count);
						parametros.Add(valor);
					}
				}
			}
			DataRow encontrada = this.Procurar(criterio.Length == 0 ? "1 = 1" : criterio.ToString(), parametros);
			if (encontrada == null)
			{
				return false;
			}
			this.linha = encontrada;
			this.linhaCompleta = null;
			this.persistente = true;
			this.alterados.Clear();
			this.colecoes.Clear();
			return true;
		}

		public bool Exists(int autoId)
		{
			this.AutoId = autoId;
			return this.Exists();
		}

		public void Load()
		{
			if (!this.Exists())
			{
				throw new Exception("Registro de " + this.Meta.TableName + " não encontrado.");
			}
		}

		public void Load(int autoId)
		{
			this.AutoId = autoId;
			this.Load();
		}

		/// <summary>
		/// Makes this object a new record, keeping the values set since it was last loaded or
		/// saved: an object saved and reused for the next record starts blank.
		/// </summary>
		public void CreateNew()
		{
			DataRow nova = this.NovaLinha();
			foreach (string nome in this.Meta.Colunas)
			{
				if (nome != TelosMetaDef.Chave && nome != "TelosRgDt" && nome != "TelosRgUs" && this.alterados.ContainsKey(nome))
				{
					DataRow origem = this.LinhaCom(nome);
					nova[nome] = origem == null ? DBNull.Value : origem[nome];
				}
			}
			foreach (string nome in new List<string>(this.referencias.Keys))
			{
				if (!this.alterados.ContainsKey(nome))
				{
					this.referencias.Remove(nome);
				}
			}
			this.linha = nova;
			this.linhaCompleta = null;
			this.persistente = false;
			this.pendente = false;
			this.colecoes.Clear();
		}

		public void Edit()
		{
			this.CarregarPendente();
		}

		public void Update()
		{
			this.CarregarPendente();
			this.SincronizarReferencias();
			List<object> parametros = new List<object>();
			StringBuilder campos = new StringBuilder();
			if (!this.persistente)
			{
				this.linha["TelosRgDt"] = DateTime.Now;
				this.linha["TelosRgUs"] = this.telosPb.Session.UserId;
				StringBuilder valores = new StringBuilder();
				foreach (string nome in this.Meta.Colunas)
				{
					DataRow origem = this.LinhaCom(nome);
					if (origem != null && !(origem[nome] is DBNull))
					{
						campos.Append(campos.Length == 0 ? "" : ", ").Append(nome);
						valores.Append(valores.Length == 0 ? "@p" : ", @p").Append(parametros.Count);
						parametros.Add(origem[nome]);
					}
				}
				this.telosPb.Executar("INSERT INTO " + this.Meta.TableName + " (" + campos + ") VALUES (" + valores + ")", parametros);
				this.linha[TelosMetaDef.Chave] = Convert.ToInt32(this.telosPb.ExecutarEscalar("SELECT last_insert_rowid()", new List<object>()));
				this.persistente = true;
			}
			else
			{
				foreach (string nome in this.alterados.Keys)
				{
					if (this.Meta.TipoDe(nome) != null && !string.Equals(nome, TelosMetaDef.Chave, StringComparison.OrdinalIgnoreCase))
					{
						campos.Append(campos.Length == 0 ? "" : ", ").Append(this.Meta.NomeDe(nome)).Append(" = @p").Append(parametros.Count);
						parametros.Add(this.Ler(nome));
					}
				}
				if (campos.Length > 0)
				{
					parametros.Add(this.AutoId);
					this.telosPb.Executar("UPDATE " + this.Meta.TableName + " SET " + campos + " WHERE " + TelosMetaDef.Chave + " = @p" + (parametros.Count - 1), parametros);
				}
			}
			this.alterados.Clear();
		}

		public void Update(bool validar)
		{
			this.Update();
		}

		/// <summary>
		/// Deletes the record and, first, the records of its child sets (its collection
		/// properties), which belong to it.
		/// </summary>
		public void Delete()
		{
			foreach (PropertyInfo propriedade in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (typeof(TelosPersistentCollection).IsAssignableFrom(propriedade.PropertyType))
				{
					((TelosPersistentCollection)propriedade.GetValue(this)).DeleteSet(false);
				}
			}
			this.telosPb.Executar("DELETE FROM " + this.Meta.TableName + " WHERE " + TelosMetaDef.Chave + " = @p0", new List<object>(new object[] { this.AutoId }));
			this.persistente = false;
			this.pendente = false;
		}

		/// <summary>
		/// Binds this object to a row of a loaded set.
		/// </summary>
		internal void AssociarLinha(DataRow linhaCarregada)
		{
			this.linha = linhaCarregada;
			this.persistente = true;
		}

		private void CarregarPendente()
		{
			if (this.pendente)
			{
				this.pendente = false;
				DataRow encontrada = this.Procurar(TelosMetaDef.Chave + " = @p0", new List<object>(new object[] { this.AutoId }));
				if (encontrada != null)
				{
					this.linha = encontrada;
				}
				this.persistente = true;
			}
		}

		/// <summary>
		/// Writes the key of each referenced entity that was saved after it was assigned.
		/// </summary>
		private void SincronizarReferencias()
		{
			foreach (KeyValuePair<string, TelosPersistentObject> par in this.referencias)
			{
				DataRow destino = this.LinhaCom(par.Key);
				if (par.Value.AutoId != 0 && destino != null && !par.Value.AutoId.Equals(destino[par.Key]))
				{
					destino[par.Key] = par.Value.AutoId;
					this.alterados[par.Key] = true;
				}
			}
		}

		private DataRow NovaLinha()
		{
			DataTable tabela = new DataTable("Table");
			foreach (string nome in this.Meta.Colunas)
			{
				tabela.Columns.Add(nome, this.Meta.TipoDe(nome));
			}
			DataRow nova = tabela.NewRow();
			tabela.Rows.Add(nova);
			return nova;
		}

		/// <summary>
		/// The first row of this entity's table that meets the criterion, in a table of its own.
		/// </summary>
		private DataRow Procurar(string criterio, List<object> parametros)
		{
			DataTable tabela = TelosConsulta.Ler(this.telosPb, "SELECT " + string.Join(", ", this.Meta.Colunas) + " FROM " + this.Meta.TableName
				+ " WHERE " + criterio + " ORDER BY " + TelosMetaDef.Chave + " LIMIT 1", parametros, this.Meta.Colunas, this.Meta);
			tabela.TableName = "Table";
			return tabela.Rows.Count == 0 ? null : tabela.Rows[0];
		}

		#endregion
	}
}
