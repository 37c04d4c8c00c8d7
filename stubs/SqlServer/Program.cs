// Stand-in for Microsoft SQL Server: starts the TDS listener on 127.0.0.1 with the settings of sqlserver.settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>
	/// The stand-in's settings: port, data folder, SQL logins and role memberships.
	/// </summary>
	internal class Settings
	{
		public int Port = 1433;
		public string Data = "data";
		public Dictionary<string, string> Logins = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
		public List<string[]> Members = new List<string[]>();

		/// <summary>Reads the settings file; arguments port=N and data=DIR override it.</summary>
		public Settings( string file, string[] overrides )
		{
			List<string> lines = new List<string>( File.ReadAllLines( file ) );
			foreach ( string o in overrides )
				lines.Add( o.Replace( '=', ' ' ) );
			foreach ( string line in lines )
			{
				string[] words = line.Trim().Split( new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
				if ( words.Length < 2 || words[ 0 ].StartsWith( "#" ) )
					continue;
				switch ( words[ 0 ] )
				{
					case "port": Port = int.Parse( words[ 1 ] ); break;
					case "data": Data = Path.Combine( Path.GetDirectoryName( Path.GetFullPath( file ) ), words[ 1 ] ); break;
					case "login": Logins[ words[ 1 ] ] = words.Length > 2 ? words[ 2 ] : ""; break;
					case "member": Members.Add( new[] { words[ 1 ], words[ 2 ] } ); break;
				}
			}
		}

		/// <summary>The roles the settings give a login; DOMAIN\user also matches a line naming only user.</summary>
		public List<string> RolesOf( string login )
		{
			string user = login.Substring( login.LastIndexOf( '\\' ) + 1 );
			List<string> roles = new List<string>();
			foreach ( string[] member in Members )
				if ( string.Equals( member[ 1 ], login, StringComparison.OrdinalIgnoreCase )
					|| string.Equals( member[ 1 ], user, StringComparison.OrdinalIgnoreCase ) )
					roles.Add( member[ 0 ] );
			return roles;
		}
	}

	internal static class Program
	{
		/// <summary>
		/// Usage: mono SqlServer.exe [settings-file] [port=N] [data=DIR]
		/// </summary>
		private static void Main( string[] args )
		{
			List<string> overrides = new List<string>( args );
			string file = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "sqlserver.settings" );
			if ( args.Length > 0 && !args[ 0 ].Contains( "=" ) )
			{
				file = args[ 0 ];
				overrides.RemoveAt( 0 );
			}
			Settings settings = new Settings( file, overrides.ToArray() );
			Directory.CreateDirectory( settings.Data );
			if ( !File.Exists( Catalog.PathOf( settings.Data, "master" ) ) )
				Catalog.Create( settings.Data, "master", "sa" );

			TcpListener listener = new TcpListener( IPAddress.Loopback, settings.Port );
			listener.Start();
			Console.WriteLine( "SQL Server stand-in listening on 127.0.0.1:" + settings.Port + ", data in " + settings.Data );
			while ( true )
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread( () => new Session( client, settings ).Run() ) { IsBackground = true }.Start();
			}
		}
	}
}
