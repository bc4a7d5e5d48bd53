// Stands in for the Telos framework: what the ORM knows of an entity type, read from the
// entity class itself. The table is named after the class, the key column is AutoId, then come
// TelosRgDt, TelosRgUs and one column per property; a reference property's column holds the
// other row's AutoId.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Telos.Server.Persistence
{
	public class TelosTypeDef
	{
		private Type tipo;

		public TelosTypeDef(Type tipo)
		{
			this.tipo = tipo;
		}

		public string Namespace
		{
			get { return this.tipo.Namespace; }
		}

		public string Name
		{
			get { return this.tipo.Name; }
		}
	}

	public class TelosMetaDef
	{
		public const string Chave = "AutoId";

		private static Dictionary<Type, TelosMetaDef> cache = new Dictionary<Type, TelosMetaDef>();

		private string tableName;
		private List<string> colunas = new List<string>();
		private Dictionary<string, Type> tipos = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		private TelosMetaDef(Type tipoEntidade)
		{
			this.tableName = tipoEntidade.Name;
			this.Adicionar(Chave, typeof(int));
			this.Adicionar("TelosRgDt", typeof(DateTime));
			this.Adicionar("TelosRgUs", typeof(string));
			foreach (PropertyInfo propriedade in tipoEntidade.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				Type tipo = propriedade.PropertyType;
				if (propriedade.DeclaringType == typeof(TelosPersistentObject) || !propriedade.CanWrite
					|| propriedade.GetIndexParameters().Length > 0 || this.tipos.ContainsKey(propriedade.Name)
					|| typeof(TelosPersistentCollection).IsAssignableFrom(tipo))
				{
					continue;
				}
				this.Adicionar(propriedade.Name, TipoColuna(tipo));
			}
		}

		public static TelosMetaDef Obter(Type tipoEntidade)
		{
			lock (cache)
			{
				TelosMetaDef meta;
				if (!cache.TryGetValue(tipoEntidade, out meta))
				{
					meta = new TelosMetaDef(tipoEntidade);
					cache[tipoEntidade] = meta;
				}
				return meta;
			}
		}

		public string TableName
		{
			get { return this.tableName; }
		}

		public IList<string> Colunas
		{
			get { return this.colunas; }
		}

		/// <summary>
		/// The column's type in a loaded table, or null for a name that is no column.
		/// </summary>
		public Type TipoDe(string coluna)
		{
			Type tipo;
			return this.tipos.TryGetValue(coluna, out tipo) ? tipo : null;
		}

		/// <summary>
		/// The column's name as declared, for a name written in another case (AutoID).
		/// </summary>
		public string NomeDe(string coluna)
		{
			foreach (string nome in this.colunas)
			{
				if (string.Equals(nome, coluna, StringComparison.OrdinalIgnoreCase))
				{
					return nome;
				}
			}
			return coluna;
		}

		private void Adicionar(string nome, Type tipo)
		{
			this.colunas.Add(nome);
			this.tipos[nome] = tipo;
		}

		internal static Type TipoColuna(Type tipoPropriedade)
		{
			if (typeof(TelosPersistentObject).IsAssignableFrom(tipoPropriedade) || tipoPropriedade.IsEnum)
			{
				return typeof(int);
			}
			return tipoPropriedade;
		}

		/// <summary>
		/// A value read from SQLite, converted to the column's type.
		/// </summary>
		internal static object Converter(object bruto, Type tipo)
		{
			if (bruto == null || bruto is DBNull || tipo == null || tipo == typeof(object))
			{
				return bruto == null ? DBNull.Value : bruto;
			}
			if (tipo.IsInstanceOfType(bruto))
			{
				return bruto;
			}
			if (tipo == typeof(DateTime))
			{
				return DateTime.Parse(Convert.ToString(bruto, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			if (tipo == typeof(bool))
			{
				return bruto is string ? bool.Parse((string)bruto) : Convert.ToInt64(bruto) != 0;
			}
			if (tipo == typeof(string))
			{
				return Convert.ToString(bruto, CultureInfo.InvariantCulture);
			}
			if (tipo == typeof(decimal))
			{
				// Money columns hold two places: a value reads back with at least two.
				return Convert.ToDecimal(bruto, CultureInfo.InvariantCulture) + 0.00m;
			}
			return Convert.ChangeType(bruto, tipo, CultureInfo.InvariantCulture);
		}
	}
}
