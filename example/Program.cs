// The start: does the application server's part. Opens the database (creating its tables from
// Banco/schema.sql when it has none), runs the data script, opens a session, creates the named
// control of PelsaZa.SGE.NotasFiscais.ControleSv with the broker and calls one method.
//
// NotasFiscais [--banco arquivo.db] [--dados dados.sql] [--empresa CODIGO] [--usuario CODIGO]
//              Controle[:arg,arg...] Metodo [argumento ...]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Data.Sqlite;
using PelsaZa.SGE.NotasFiscais.ControleSv;
using Telos.Collections;
using Telos.Context;
using Telos.Server.Persistence;

namespace NotasFiscais
{
	public class Program
	{
		public static int Main(string[] args)
		{
			// The defaults reach threads started later, and the next line sets the running thread,
			// so CulturaDoServidor's number formats hold on both.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CulturaDoServidor();
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CulturaDoServidor();
			Dictionary<string, string> opcoes = new Dictionary<string, string>();
			opcoes["banco"] = ":memory:";
			opcoes["empresa"] = "01";
			opcoes["usuario"] = "ADMIN";
			int i = 0;
			// Pairs are taken while an argument starts with -- and has a value after it. "--banco
			// x.db C M" stops at i = 2. A lone trailing "--x" is not an option, so it becomes the
			// control name.
			for (; i + 1 < args.Length && args[i].StartsWith("--"); i += 2)
			{
				opcoes[args[i].Substring(2)] = args[i + 1];
			}
			if (args.Length - i < 2)
			{
				Console.Error.WriteLine("uso: NotasFiscais [--banco arquivo.db] [--dados dados.sql] [--empresa CODIGO] [--usuario CODIGO] Controle[:arg,...] Metodo [argumento ...]");
				return 2;
			}
			try
			{
				using (SqliteConnection conexao = new SqliteConnection("Data Source=" + opcoes["banco"]))
				{
					conexao.Open();
					string pasta = AppContext.BaseDirectory;
					TelosPersistenceBroker tpb = AbrirBanco(conexao, pasta, opcoes);
					// Only the first colon splits, and commas split the rest.
					// "ControleX:1,Pessoa:5" names ControleX with constructor arguments 1 and
					// Pessoa:5. A name with no colon takes no arguments.
					string[] controle = args[i].Split(new char[] { ':' }, 2);
					string[] argumentosControle = controle.Length > 1 ? controle[1].Split(',') : new string[0];
					Type tipo = typeof(ControleTipoOperacao).Assembly.GetType("PelsaZa.SGE.NotasFiscais.ControleSv." + controle[0], true);
					object instancia = Criar(tipo, tpb, argumentosControle);
					string[] argumentos = new string[args.Length - i - 2];
					Array.Copy(args, i + 2, argumentos, 0, argumentos.Length);
					Chamar(tpb, instancia, args[i + 1], argumentos);
				}
				return 0;
			}
			catch (Exception e)
			{
				// Reflective calls wrap the control's own exception, so it is unwrapped layer by
				// layer before its message is printed and exit code 1 returned.
				while (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				Console.Error.WriteLine(e.Message);
				return 1;
			}
		}

		/// <summary>
		/// pt-BR as the server had it: "N" with two decimal places, where ICU's pt-BR gives three.
		/// </summary>
		public static CultureInfo CulturaDoServidor()
		{
			// A new instance is writable, unlike a cached read-only culture, which is what lets
			// the two digit counts below be changed.
			CultureInfo cultura = new CultureInfo("pt-BR");
			cultura.NumberFormat.NumberDecimalDigits = 2;
			cultura.NumberFormat.PercentDecimalDigits = 2;
			return cultura;
		}

		private static TelosPersistenceBroker AbrirBanco(SqliteConnection conexao, string pasta, Dictionary<string, string> opcoes)
		{
			SqliteCommand comando = conexao.CreateCommand();
			comando.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
			// The schema script runs only when the database has no table at all. A file database
			// with any table is used as it is, while the data script, when given, runs on every
			// start.
			if (Convert.ToInt32(comando.ExecuteScalar()) == 0)
			{
				comando.CommandText = File.ReadAllText(Path.Combine(pasta, "Banco", "schema.sql"));
				comando.ExecuteNonQuery();
			}
			if (opcoes.ContainsKey("dados"))
			{
				comando.CommandText = File.ReadAllText(opcoes["dados"]);
				comando.ExecuteNonQuery();
			}
			TelosSessionContext sessao = new TelosSessionContext(opcoes["usuario"], opcoes["empresa"], new TelosApplicationContext(pasta));
			return new TelosPersistenceBroker(conexao, sessao);
		}

		/// <summary>
		/// Constructors are tried in the order reflection returns them. The first one wins if it
		/// has one more parameter than there are arguments and its parameters from the second on
		/// all convert. It is invoked with the broker as its first value, so "ControleX:5" fits a
		/// (broker, int) constructor.
		/// </summary>
		private static object Criar(Type tipo, TelosPersistenceBroker tpb, string[] argumentos)
		{
			foreach (ConstructorInfo construtor in tipo.GetConstructors())
			{
				ParameterInfo[] parametros = construtor.GetParameters();
				object[] valores;
				if (parametros.Length == argumentos.Length + 1 && Converter(tpb, parametros, 1, argumentos, out valores))
				{
					valores[0] = tpb;
					return construtor.Invoke(valores);
				}
			}
			throw new ArgumentException("Nenhum construtor de " + tipo.Name + " aceita esses argumentos.");
		}

		private static void Chamar(TelosPersistenceBroker tpb, object instancia, string nome, string[] argumentos)
		{
			// Public methods, inherited ones included, are tried in turn. Out parameters take no
			// argument, so only the other parameters are counted against the arguments given. The
			// first overload that fits is the only one run.
			foreach (MethodInfo metodo in instancia.GetType().GetMethods())
			{
				ParameterInfo[] parametros = metodo.GetParameters();
				int saidas = 0;
				foreach (ParameterInfo parametro in parametros)
				{
					saidas += parametro.IsOut ? 1 : 0;
				}
				object[] valores;
				if (metodo.Name != nome || parametros.Length - saidas != argumentos.Length || !Converter(tpb, parametros, 0, argumentos, out valores))
				{
					continue;
				}
				// A void method yields null, which Imprimir skips. By now Invoke has stored each
				// out value in valores.
				Imprimir(metodo.Invoke(instancia, valores));
				for (int i = 0; i < parametros.Length; i++)
				{
					if (parametros[i].IsOut)
					{
						Console.WriteLine(parametros[i].Name + "=" + valores[i]);
					}
					else if (valores[i] is DataSet)
					{
						// A DataSet argument is the caller's, which the method may change.
						Imprimir(valores[i]);
					}
				}
				return;
			}
			throw new ArgumentException("Nenhum método " + nome + " aceita esses argumentos.");
		}

		/// <summary>
		/// Converts each argument to its parameter's type, from position inicio on; out
		/// parameters take no argument. False when one does not fit.
		/// </summary>
		private static bool Converter(TelosPersistenceBroker tpb, ParameterInfo[] parametros, int inicio, string[] argumentos, out object[] valores)
		{
			// Slots before inicio and those of out parameters stay null. The index a walks the
			// arguments apart from p, since out parameters consume none, and both callers have
			// already matched the counts.
			valores = new object[parametros.Length];
			int a = 0;
			// Only a FormatException or an InvalidCastException means no fit. Any other error from
			// the conversion ends the run with exit code 1 instead of trying the next overload,
			// such as an OverflowException, an unknown enum name or a failing Load.
			try
			{
				for (int p = inicio; p < parametros.Length; p++)
				{
					if (!parametros[p].IsOut)
					{
						valores[p] = Valor(tpb, parametros[p].ParameterType, argumentos[a++]);
					}
				}
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}

		private static object Valor(TelosPersistenceBroker tpb, Type tipo, string texto)
		{
			if (tipo == typeof(string))
			{
				return texto;
			}
			if (tipo == typeof(DateTime))
			{
				// Dates are accepted only as a four-digit year, month and day joined by hyphens,
				// in the invariant culture.
				return DateTime.ParseExact(texto, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			if (tipo == typeof(bool))
			{
				return bool.Parse(texto);
			}
			if (tipo.IsEnum)
			{
				return Enum.Parse(tipo, texto);
			}
			if (typeof(TelosPersistentObject).IsAssignableFrom(tipo))
			{
				// An AutoId of 0 stands for no entity (null); Tipo:AutoId fits only that entity type.
				string[] partes = texto.Split(':');
				// "Pessoa:12" loads AutoId 12 only into a Pessoa parameter. For any other entity
				// type it throws InvalidCastException, so the next overload is tried, while a
				// plain "12" fits any entity type.
				if (partes.Length > 1 && partes[0] != tipo.Name)
				{
					throw new InvalidCastException();
				}
				int autoId = int.Parse(partes[partes.Length - 1], CultureInfo.InvariantCulture);
				if (autoId == 0)
				{
					return null;
				}
				TelosPersistentObject entidade = (TelosPersistentObject)Activator.CreateInstance(tipo, tpb);
				entidade.Load(autoId);
				return entidade;
			}
			if (tipo == typeof(DataSet))
			{
				DataSet conjunto = new DataSet();
				// The text is a file path, and any inline schema in that file defines the tables.
				conjunto.ReadXml(texto, XmlReadMode.ReadSchema);
				return conjunto;
			}
			if (typeof(Hashtable).IsAssignableFrom(tipo))
			{
				Hashtable tabela = (Hashtable)Activator.CreateInstance(tipo);
				// "a=1;b=x=y;c" gives a = "1", b = "x=y" and c = null, since the split is at the
				// first = only. Every value stays a string.
				foreach (string par in texto.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] chaveValor = par.Split(new char[] { '=' }, 2);
					tabela[chaveValor[0]] = chaveValor.Length > 1 ? chaveValor[1] : null;
				}
				return tabela;
			}
			if (tipo == typeof(TelosArrayList))
			{
				TelosArrayList lista = new TelosArrayList();
				foreach (string item in texto.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int numero;
					// "1;x;2" gives the list 1, "x", 2, with the numbers stored as int.
					lista.Add(int.TryParse(item, out numero) ? (object)numero : item);
				}
				return lista;
			}
			if (tipo.IsPrimitive || tipo == typeof(decimal))
			{
				// Every primitive is parsed as an invariant decimal first, so a comma is a
				// thousands separator. "2.5" for an int rounds to even, giving 2, and a char
				// parameter throws InvalidCastException, so it never fits.
				return Convert.ChangeType(decimal.Parse(texto, CultureInfo.InvariantCulture), tipo, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException();
		}

		private static void Imprimir(object resultado)
		{
			if (resultado is TelosPersistentCollection)
			{
				resultado = ((TelosPersistentCollection)resultado).TelosObjectsSet;
			}
			if (resultado is DataSet)
			{
				Console.WriteLine(((DataSet)resultado).GetXml());
			}
			else if (resultado is Hashtable)
			{
				ArrayList chaves = new ArrayList(((Hashtable)resultado).Keys);
				// A Hashtable's order is unspecified, so the keys are sorted to print the same
				// order on each run.
				chaves.Sort(new Comparer(CultureInfo.InvariantCulture));
				foreach (object chave in chaves)
				{
					Console.WriteLine(chave + "=" + ((Hashtable)resultado)[chave]);
				}
			}
			else if (resultado is TelosPersistentObject)
			{
				DataRow linha = ((TelosPersistentObject)resultado).TelosObjectRow;
				foreach (DataColumn coluna in linha.Table.Columns)
				{
					Console.WriteLine(coluna.ColumnName + "=" + linha[coluna]);
				}
			}
			else if (resultado != null)
			{
				// Other values print with ToString under the culture set in Main, so a decimal
				// 1234.5 prints as 1234,5.
				Console.WriteLine(resultado);
			}
		}
	}
}
