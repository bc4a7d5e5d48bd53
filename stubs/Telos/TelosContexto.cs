// Stands in for the Telos framework: the application server's session, thread and message
// packages, as far as this project's controls call them.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Telos.Context
{
	/// <summary>
	/// The application the session runs in; FullAppPath is the folder that holds Bin/ and
	/// Mensagens/, ending in the path separator.
	/// </summary>
	public class TelosApplicationContext
	{
		private string fullAppPath;

		public TelosApplicationContext(string pasta)
		{
			this.fullAppPath = Path.GetFullPath(pasta);
			if (!this.fullAppPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				this.fullAppPath += Path.DirectorySeparatorChar;
			}
		}

		public string FullAppPath
		{
			get { return this.fullAppPath; }
		}
	}

	/// <summary>
	/// The user's session: the user's code, the application and the custom values the client set
	/// (CustomValue["EmpresaCorrente"] holds the current company's Codigo).
	/// </summary>
	public class TelosSessionContext
	{
		private string userId;
		private Hashtable customValue = new Hashtable();
		private TelosApplicationContext application;

		public TelosSessionContext(string userId, string empresaCorrente, TelosApplicationContext application)
		{
			this.userId = userId;
			this.application = application;
			this.customValue["EmpresaCorrente"] = empresaCorrente;
		}

		public string UserId
		{
			get { return this.userId; }
		}

		public Hashtable CustomValue
		{
			get { return this.customValue; }
		}

		public TelosApplicationContext Application
		{
			get { return this.application; }
		}
	}
}

namespace Telos.Server
{
	using Telos.Context;

	/// <summary>
	/// The server thread a control runs on: its session and its exception context.
	/// </summary>
	public class TelosThread
	{
		private TelosSessionContext session;
		private TelosExceptionContext exception;

		public TelosThread(TelosSessionContext session)
		{
			this.session = session;
			this.exception = new TelosExceptionContext(session);
		}

		public TelosSessionContext Session
		{
			get { return this.session; }
		}

		public TelosExceptionContext Exception
		{
			get { return this.exception; }
		}
	}

	/// <summary>
	/// Raise records the text of a message of a package, read from Mensagens/&lt;pacote&gt;.xml
	/// under the application folder, with {0} replaced by the argument. It does not throw: the
	/// caller reads FullDescription.
	/// </summary>
	public class TelosExceptionContext
	{
		private TelosSessionContext session;
		private string fullDescription = string.Empty;

		public TelosExceptionContext(TelosSessionContext session)
		{
			this.session = session;
		}

		public string FullDescription
		{
			get { return this.fullDescription; }
		}

		public void Raise(string pacote, int codigo)
		{
			this.Raise(pacote, codigo, string.Empty);
		}

		public void Raise(string pacote, int codigo, string argumento)
		{
			string texto = null;
			string arquivo = Path.Combine(this.session.Application.FullAppPath, "Mensagens", pacote + ".xml");
			if (File.Exists(arquivo))
			{
				XmlDocument documento = new XmlDocument();
				documento.Load(arquivo);
				XmlNode mensagem = documento.SelectSingleNode("/Mensagens/Mensagem[@codigo='" + codigo + "']");
				if (mensagem != null)
				{
					texto = mensagem.InnerText;
				}
			}
			if (texto == null)
			{
				texto = pacote + " " + codigo + ": {0}";
			}
			this.fullDescription = string.Format(texto, argumento);
		}
	}
}
