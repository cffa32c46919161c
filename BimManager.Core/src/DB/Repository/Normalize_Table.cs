using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace BimManager.Core.DB.Repository
{
	/// <summary>
	/// Prepares a row for saving: every writable string property is trimmed and cut to its
	/// [MaxLength]; null stays null.
	/// </summary>
	public static class Normalize_Table
	{
		public static T Normalize<T>( T row )
		{
			foreach ( PropertyInfo prop in typeof( T ).GetProperties().Where( p => p.PropertyType == typeof( string ) && p.CanWrite ) )
			{
				if ( prop.GetValue( row ) is not string value )
					continue;

				value = value.Trim();
				int? max = prop.GetCustomAttribute<MaxLengthAttribute>()?.Length;
				if ( max > 0 && value.Length > max )
					value = value.Substring( 0, max.Value );
				prop.SetValue( row, value );
			}
			return row;
		}
	}
}
