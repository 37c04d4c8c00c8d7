// Part of the SQL Server Compact stand-in (System.Data.SqlServerCe): translates the T-SQL that the
// program and its scripts send into SQLite where the two differ. SqlCeCommand runs every text
// through it; the stand-in SQL Server runs its batches through SqlCeCommand, and so through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Translates T-SQL text into SQLite text.
	/// </summary>
	/// <remarks>
	/// N'' literals lose their prefix; 'True' and 'False' compared with a bit column become 1 and 0;
	/// Guid-shaped literals become lower-case text without braces and
	/// date-shaped literals the canonical stored form, as parameters are stored; a dbo. schema prefix
	/// is dropped; SELECT TOP n becomes LIMIT n at the end of its query; the binary +, - and ^
	/// operators become calls of functions that give them their T-SQL meaning on strings and dates;
	/// text columns of CREATE TABLE compare without regard to case, as under SQL Server's default
	/// collation, and (max) sizes are dropped.
	/// </remarks>
	public static class SqlCeTranslator
	{
		private enum Kind
		{
			Space, Word, Number, String, Symbol
		}

		private class Token
		{
			public Kind Kind;
			public string Text;

			public Token( Kind kind, string text )
			{
				Kind = kind;
				Text = text;
			}
		}

		private static readonly Regex _guid = new Regex( @"^\{?[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}\}?$" );
		private static readonly Regex _date = new Regex( @"^\d{4}-\d\d?-\d\d?( \d\d?:\d\d(:\d\d(\.\d{1,7})?)?)?$" );
		private static readonly Regex _exponent = new Regex( @"\G[eE][+-]?\d+" );
		private static readonly string[] _dateFormats = { "yyyy-M-d", "yyyy-M-d H:mm", "yyyy-M-d H:mm:ss", "yyyy-M-d H:mm:ss.FFFFFFF" };
		private static readonly HashSet<string> _keywords = new HashSet<string>( StringComparer.OrdinalIgnoreCase )
		{
			"SELECT", "DISTINCT", "TOP", "FROM", "WHERE", "AND", "OR", "NOT", "ON", "JOIN", "AS", "IS", "IN", "LIKE",
			"BETWEEN", "EXISTS", "CASE", "WHEN", "THEN", "ELSE", "SET", "BY", "HAVING", "VALUES", "INTO", "RETURN", "ESCAPE"
		};
		private static readonly HashSet<string> _textTypes = new HashSet<string>( StringComparer.OrdinalIgnoreCase )
		{
			"nvarchar", "varchar", "nchar", "char", "ntext", "text", "sysname"
		};

		/// <summary>
		/// Returns the SQLite text for a T-SQL text, where the literals 'True' and 'False' compared
		/// with one of the named bit columns become 1 and 0, as SQL Server converts them.
		/// </summary>
		public static string Translate( string sql, ICollection<string> bitColumns )
		{
			List<Token> tokens = Tokenize( sql );
			if ( tokens.TrueForAll( t => t.Kind == Kind.Space ) )
			{
				return "";
			}
			Literals( tokens, bitColumns );
			Top( tokens );
			Operators( tokens );
			CreateTable( tokens );
			StringBuilder text = new StringBuilder( sql.Length + 16 );
			tokens.ForEach( t => text.Append( t.Text ) );
			return text.ToString();
		}

		private static List<Token> Tokenize( string s )
		{
			List<Token> tokens = new List<Token>();
			int i = 0;
			while ( i < s.Length )
			{
				int start = i;
				char c = s[ i ];
				char next = i + 1 < s.Length ? s[ i + 1 ] : '\0';
				Kind kind;
				if ( char.IsWhiteSpace( c ) )
				{
					while ( i < s.Length && char.IsWhiteSpace( s[ i ] ) )
					{
						i++;
					}
					kind = Kind.Space;
				}
				else if ( c == '-' && next == '-' )
				{
					i = s.IndexOf( '\n', i );
					i = i < 0 ? s.Length : i;
					kind = Kind.Space;
				}
				else if ( c == '/' && next == '*' )
				{
					i = s.IndexOf( "*/", i + 2, StringComparison.Ordinal );
					i = i < 0 ? s.Length : i + 2;
					kind = Kind.Space;
				}
				else if ( c == '\'' || ( ( c == 'N' || c == 'n' ) && next == '\'' ) )
				{
					i = s.IndexOf( '\'', i ) + 1;
					while ( i < s.Length && ( s[ i ] != '\'' || ( i + 1 < s.Length && s[ i + 1 ] == '\'' && ++i > 0 ) ) )
					{
						i++;
					}
					i = Math.Min( i + 1, s.Length );
					kind = Kind.String;
				}
				else if ( c == '[' || c == '"' )
				{
					i = s.IndexOf( c == '[' ? ']' : '"', i + 1 );
					i = i < 0 ? s.Length : i + 1;
					kind = Kind.Word;
				}
				else if ( char.IsLetter( c ) || c == '_' || c == '@' || c == '#' )
				{
					while ( i < s.Length && ( char.IsLetterOrDigit( s[ i ] ) || "_@#$".IndexOf( s[ i ] ) >= 0 ) )
					{
						i++;
					}
					kind = Kind.Word;
				}
				else if ( char.IsDigit( c ) || ( c == '.' && char.IsDigit( next ) ) )
				{
					while ( i < s.Length && ( char.IsDigit( s[ i ] ) || s[ i ] == '.' ) )
					{
						i++;
					}
					i += _exponent.Match( s, i ).Length;
					kind = Kind.Number;
				}
				else
				{
					i += i + 1 < s.Length && Array.IndexOf( new[] { "<=", ">=", "<>", "!=", "||" }, s.Substring( i, 2 ) ) >= 0 ? 2 : 1;
					kind = Kind.Symbol;
				}
				tokens.Add( new Token( kind, s.Substring( start, i - start ) ) );
			}
			return tokens;
		}

		/// <summary>
		/// Drops N prefixes and dbo. prefixes, and gives Guid- and date-shaped literals their stored form.
		/// </summary>
		private static void Literals( List<Token> tokens, ICollection<string> bitColumns )
		{
			for ( int i = 0; i < tokens.Count; i++ )
			{
				Token token = tokens[ i ];
				if ( token.Kind == Kind.String && token.Text.Length >= 2 && token.Text.EndsWith( "'" ) )
				{
					string text = token.Text.Substring( token.Text.IndexOf( '\'' ) );
					string value = text.Substring( 1, text.Length - 2 );
					DateTime date;
					if ( _guid.IsMatch( value ) )
					{
						text = "'" + value.Trim( '{', '}' ).ToLowerInvariant() + "'";
					}
					else if ( _date.IsMatch( value ) && DateTime.TryParseExact( value, _dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date ) )
					{
						text = "'" + SqlCeFunctions.ToStored( date ) + "'";
					}
					else if ( bitColumns != null && ( value == "True" || value == "False" ) && IsBitComparison( tokens, i, bitColumns ) )
					{
						text = value == "True" ? "1" : "0";
					}
					token.Text = text;
				}
				else if ( token.Kind == Kind.Word && Unquote( token.Text ).Equals( "dbo", StringComparison.OrdinalIgnoreCase ) &&
					Next( tokens, i ) < tokens.Count && tokens[ Next( tokens, i ) ].Text == "." )
				{
					tokens[ Next( tokens, i ) ].Text = "";
					token.Text = "";
				}
			}
		}

		/// <summary>
		/// Moves SELECT TOP n (or TOP (n)) to LIMIT n at the end of its query or subquery.
		/// </summary>
		private static void Top( List<Token> tokens )
		{
			for ( int i = 0; i < tokens.Count; i++ )
			{
				int previous = Previous( tokens, i );
				if ( !Is( tokens, i, "TOP" ) || previous < 0 || !( Is( tokens, previous, "SELECT" ) || Is( tokens, previous, "DISTINCT" ) ) )
				{
					continue;
				}
				int count = Next( tokens, i );
				bool parenthesized = Is( tokens, count, "(" );
				if ( parenthesized )
				{
					count = Next( tokens, count );
				}
				if ( count >= tokens.Count || tokens[ count ].Kind != Kind.Number )
				{
					continue;
				}
				string limit = tokens[ count ].Text;
				int last = parenthesized ? Next( tokens, count ) : count;
				for ( int j = i; j <= last; j++ )
				{
					tokens[ j ] = new Token( Kind.Space, j == i ? " " : "" );
				}
				int end = last + 1, depth = 0;
				for ( ; end < tokens.Count; end++ )
				{
					depth += Is( tokens, end, "(" ) ? 1 : Is( tokens, end, ")" ) ? -1 : 0;
					if ( depth < 0 || ( depth == 0 && Is( tokens, end, ";" ) ) )
					{
						break;
					}
				}
				tokens.Insert( end, new Token( Kind.Word, " LIMIT " + limit + " " ) );
			}
		}

		/// <summary>
		/// Rewrites each binary +, - and ^ into a call of SQLCE_ADD, SQLCE_SUBTRACT or SQLCE_XOR over
		/// its two operands, taking * / % as binding tighter and the rest as binding looser. The
		/// result compares without regard to case, as text columns do.
		/// </summary>
		private static void Operators( List<Token> tokens )
		{
			for ( int i = 0; i < tokens.Count; i++ )
			{
				string op = tokens[ i ].Kind == Kind.Symbol ? tokens[ i ].Text : "";
				if ( !( op == "^" || ( ( op == "+" || op == "-" ) && IsBinary( tokens, i ) ) ) )
				{
					continue;
				}
				int start = LeftStart( tokens, i ), end = RightEnd( tokens, i );
				if ( start < 0 || end < 0 )
				{
					continue;
				}
				string function = op == "+" ? "SQLCE_ADD" : op == "-" ? "SQLCE_SUBTRACT" : "SQLCE_XOR";
				tokens.Insert( end + 1, new Token( Kind.Space, " COLLATE NOCASE" ) );
				tokens.Insert( end + 1, new Token( Kind.Symbol, ")" ) );
				tokens[ i ] = new Token( Kind.Symbol, "," );
				tokens.Insert( start, new Token( Kind.Symbol, "(" ) );
				tokens.Insert( start, new Token( Kind.Word, function ) );
				i = start;
			}
		}

		private static bool IsBinary( List<Token> tokens, int i )
		{
			int p = Previous( tokens, i );
			return p >= 0 && ( tokens[ p ].Kind == Kind.Number || tokens[ p ].Kind == Kind.String || tokens[ p ].Text == ")" ||
				( tokens[ p ].Kind == Kind.Word && !_keywords.Contains( tokens[ p ].Text ) ) );
		}

		/// <summary>
		/// Whether the literal at i is the right side of =, <> or != whose left side is a bit column.
		/// </summary>
		private static bool IsBitComparison( List<Token> tokens, int i, ICollection<string> bitColumns )
		{
			int op = Previous( tokens, i ), column = Previous( tokens, op );
			return ( Is( tokens, op, "=" ) || Is( tokens, op, "<>" ) || Is( tokens, op, "!=" ) ) && column >= 0 &&
				tokens[ column ].Kind == Kind.Word && bitColumns.Contains( Unquote( tokens[ column ].Text ) );
		}

		private static bool IsMultiplicative( List<Token> tokens, int i )
		{
			return Is( tokens, i, "*" ) || Is( tokens, i, "/" ) || Is( tokens, i, "%" );
		}

		private static int LeftStart( List<Token> tokens, int op )
		{
			int j = Previous( tokens, op );
			while ( true )
			{
				j = PrimaryStart( tokens, j );
				if ( j < 0 )
				{
					return -1;
				}
				int k = Previous( tokens, j );
				while ( k >= 0 && ( Is( tokens, k, "-" ) || Is( tokens, k, "+" ) ) && !IsBinary( tokens, k ) )
				{
					j = k;
					k = Previous( tokens, k );
				}
				if ( k < 0 || !IsMultiplicative( tokens, k ) )
				{
					return j;
				}
				j = Previous( tokens, k );
			}
		}

		private static int PrimaryStart( List<Token> tokens, int j )
		{
			if ( j < 0 )
			{
				return -1;
			}
			if ( Is( tokens, j, ")" ) )
			{
				for ( int depth = 0; j >= 0; j-- )
				{
					depth += Is( tokens, j, ")" ) ? 1 : Is( tokens, j, "(" ) ? -1 : 0;
					if ( depth == 0 )
					{
						break;
					}
				}
				int p = Previous( tokens, j );
				return p >= 0 && tokens[ p ].Kind == Kind.Word && !_keywords.Contains( tokens[ p ].Text ) ? p : j;
			}
			if ( tokens[ j ].Kind == Kind.Symbol || tokens[ j ].Kind == Kind.Space )
			{
				return -1;
			}
			while ( Is( tokens, Previous( tokens, j ), "." ) && Previous( tokens, Previous( tokens, j ) ) >= 0 )
			{
				j = Previous( tokens, Previous( tokens, j ) );
			}
			return j;
		}

		private static int RightEnd( List<Token> tokens, int op )
		{
			int j = Next( tokens, op );
			while ( true )
			{
				while ( Is( tokens, j, "-" ) || Is( tokens, j, "+" ) )
				{
					j = Next( tokens, j );
				}
				j = PrimaryEnd( tokens, j );
				if ( j < 0 || !IsMultiplicative( tokens, Next( tokens, j ) ) )
				{
					return j;
				}
				j = Next( tokens, Next( tokens, j ) );
			}
		}

		private static int PrimaryEnd( List<Token> tokens, int j )
		{
			if ( j >= tokens.Count )
			{
				return -1;
			}
			if ( tokens[ j ].Kind == Kind.Word && !_keywords.Contains( tokens[ j ].Text ) && Is( tokens, Next( tokens, j ), "(" ) )
			{
				j = Next( tokens, j );
			}
			if ( Is( tokens, j, "(" ) )
			{
				return Match( tokens, j );
			}
			if ( tokens[ j ].Kind == Kind.Symbol )
			{
				return -1;
			}
			while ( Is( tokens, Next( tokens, j ), "." ) && Next( tokens, Next( tokens, j ) ) < tokens.Count )
			{
				j = Next( tokens, Next( tokens, j ) );
			}
			return j;
		}

		/// <summary>
		/// Adds COLLATE NOCASE after each text column type of a CREATE TABLE and drops (max) sizes.
		/// </summary>
		private static void CreateTable( List<Token> tokens )
		{
			for ( int i = 0; i < tokens.Count; i++ )
			{
				if ( !Is( tokens, i, "CREATE" ) || !Is( tokens, Next( tokens, i ), "TABLE" ) )
				{
					continue;
				}
				int open = i;
				while ( open < tokens.Count && !Is( tokens, open, "(" ) )
				{
					open++;
				}
				int close = Match( tokens, open );
				for ( int j = open + 1, depth = 0; j < close && j > 0; j++ )
				{
					depth += Is( tokens, j, "(" ) ? 1 : Is( tokens, j, ")" ) ? -1 : 0;
					Token previous = tokens[ Math.Max( Previous( tokens, j ), 0 ) ];
					if ( depth != 0 || tokens[ j ].Kind != Kind.Word || !_textTypes.Contains( Unquote( tokens[ j ].Text ) ) || previous.Kind != Kind.Word )
					{
						continue;
					}
					int end = j, size = Next( tokens, j );
					if ( Is( tokens, size, "(" ) )
					{
						end = Match( tokens, size );
						if ( Is( tokens, Next( tokens, size ), "max" ) )
						{
							tokens.GetRange( size, end - size + 1 ).ForEach( t => t.Text = "" );
						}
					}
					tokens.Insert( end + 1, new Token( Kind.Space, " COLLATE NOCASE" ) );
					close++;
				}
			}
		}

		private static int Match( List<Token> tokens, int open )
		{
			for ( int j = open, depth = 0; j < tokens.Count; j++ )
			{
				depth += Is( tokens, j, "(" ) ? 1 : Is( tokens, j, ")" ) ? -1 : 0;
				if ( depth == 0 )
				{
					return j;
				}
			}
			return -1;
		}

		private static bool Is( List<Token> tokens, int i, string text )
		{
			return i >= 0 && i < tokens.Count && tokens[ i ].Kind != Kind.String && tokens[ i ].Text.Equals( text, StringComparison.OrdinalIgnoreCase );
		}

		private static int Previous( List<Token> tokens, int i )
		{
			do
			{
				i--;
			}
			while ( i >= 0 && ( tokens[ i ].Kind == Kind.Space || tokens[ i ].Text.Length == 0 ) );
			return i;
		}

		private static int Next( List<Token> tokens, int i )
		{
			do
			{
				i++;
			}
			while ( i < tokens.Count && ( tokens[ i ].Kind == Kind.Space || tokens[ i ].Text.Length == 0 ) );
			return i;
		}

		private static string Unquote( string word )
		{
			return word.Trim( '[', ']', '"' );
		}
	}
}
