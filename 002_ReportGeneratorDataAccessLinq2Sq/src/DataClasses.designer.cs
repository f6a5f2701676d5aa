namespace ReportGenerator.DataAccess.Linq2Sql {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	
	
	public class CreateVelvodexItemisedBillReportResult {
		
		private string _RowType;
		
		private string _Col0;
		
		private string _Col1;
		
		private string _Col2;
		
		private string _Col3;
		
		private string _Col4;
		
		private string _Col5;
		
		private string _Col6;
		
		private string _Col7;
		
		private string _Col8;
		
		private string _Col9;
		
		private string _Col10;
		
		private string _Col11;
		
		private string _Col12;
		
		private string _Col13;
		
		private string _Col14;
		
		private string _Col15;
		
		private string _Col16;
		
		private string _Col17;
		
		private string _Col18;
		
		private string _Col19;
		
		private string _Col20;
		
		private string _Col21;
		
		private string _Col22;
		
		private string _Col23;
		
		private string _Col24;
		
		private string _Col25;
		
		private string _Col26;
		
		private string _Col27;
		
		private string _Col28;
		
		private string _Col29;
		
		private string _Col30;
		
		private string _Col31;
		
		private string _Col32;
		
		private string _Col33;
		
		private string _Col34;
		
		private string _Col35;
		
		private string _Col36;
		
		private string _Col37;
		
		private string _Col38;
		
		private string _Col39;
		
		private string _Col40;
		
		private string _Col41;
		
		private string _Col42;
		
		private string _Col43;
		
		private string _Col44;
		
		private string _Col45;
		
		private string _Col46;
		
		private string _Col47;
		
		private string _Col48;
		
		private string _Col49;

		public CreateVelvodexItemisedBillReportResult() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowType", DbType="NVarChar(50)")]
		public string RowType {
			get {
				return this._RowType;
			}
			set {
				if ((this._RowType != value)) {
					this._RowType = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col0", DbType="NVarChar(MAX)")]
		public string Col0 {
			get {
				return this._Col0;
			}
			set {
				if ((this._Col0 != value)) {
					this._Col0 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col1", DbType="NVarChar(MAX)")]
		public string Col1 {
			get {
				return this._Col1;
			}
			set {
				if ((this._Col1 != value)) {
					this._Col1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col2", DbType="NVarChar(50)")]
		public string Col2 {
			get {
				return this._Col2;
			}
			set {
				if ((this._Col2 != value)) {
					this._Col2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col3", DbType="NVarChar(50)")]
		public string Col3 {
			get {
				return this._Col3;
			}
			set {
				if ((this._Col3 != value)) {
					this._Col3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col4", DbType="NVarChar(50)")]
		public string Col4 {
			get {
				return this._Col4;
			}
			set {
				if ((this._Col4 != value)) {
					this._Col4 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col5", DbType="NVarChar(50)")]
		public string Col5 {
			get {
				return this._Col5;
			}
			set {
				if ((this._Col5 != value)) {
					this._Col5 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col6", DbType="NVarChar(50)")]
		public string Col6 {
			get {
				return this._Col6;
			}
			set {
				if ((this._Col6 != value)) {
					this._Col6 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col7", DbType="NVarChar(50)")]
		public string Col7 {
			get {
				return this._Col7;
			}
			set {
				if ((this._Col7 != value)) {
					this._Col7 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col8", DbType="NVarChar(50)")]
		public string Col8 {
			get {
				return this._Col8;
			}
			set {
				if ((this._Col8 != value)) {
					this._Col8 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col9", DbType="NVarChar(50)")]
		public string Col9 {
			get {
				return this._Col9;
			}
			set {
				if ((this._Col9 != value)) {
					this._Col9 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col10", DbType="NVarChar(50)")]
		public string Col10 {
			get {
				return this._Col10;
			}
			set {
				if ((this._Col10 != value)) {
					this._Col10 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col11", DbType="NVarChar(50)")]
		public string Col11 {
			get {
				return this._Col11;
			}
			set {
				if ((this._Col11 != value)) {
					this._Col11 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col12", DbType="NVarChar(50)")]
		public string Col12 {
			get {
				return this._Col12;
			}
			set {
				if ((this._Col12 != value)) {
					this._Col12 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col13", DbType="NVarChar(50)")]
		public string Col13 {
			get {
				return this._Col13;
			}
			set {
				if ((this._Col13 != value)) {
					this._Col13 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col14", DbType="NVarChar(50)")]
		public string Col14 {
			get {
				return this._Col14;
			}
			set {
				if ((this._Col14 != value)) {
					this._Col14 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col15", DbType="NVarChar(50)")]
		public string Col15 {
			get {
				return this._Col15;
			}
			set {
				if ((this._Col15 != value)) {
					this._Col15 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col16", DbType="NVarChar(50)")]
		public string Col16 {
			get {
				return this._Col16;
			}
			set {
				if ((this._Col16 != value)) {
					this._Col16 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col17", DbType="NVarChar(50)")]
		public string Col17 {
			get {
				return this._Col17;
			}
			set {
				if ((this._Col17 != value)) {
					this._Col17 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col18", DbType="NVarChar(50)")]
		public string Col18 {
			get {
				return this._Col18;
			}
			set {
				if ((this._Col18 != value)) {
					this._Col18 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col19", DbType="NVarChar(50)")]
		public string Col19 {
			get {
				return this._Col19;
			}
			set {
				if ((this._Col19 != value)) {
					this._Col19 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col20", DbType="NVarChar(50)")]
		public string Col20 {
			get {
				return this._Col20;
			}
			set {
				if ((this._Col20 != value)) {
					this._Col20 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col21", DbType="NVarChar(50)")]
		public string Col21 {
			get {
				return this._Col21;
			}
			set {
				if ((this._Col21 != value)) {
					this._Col21 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col22", DbType="NVarChar(50)")]
		public string Col22 {
			get {
				return this._Col22;
			}
			set {
				if ((this._Col22 != value)) {
					this._Col22 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col23", DbType="NVarChar(50)")]
		public string Col23 {
			get {
				return this._Col23;
			}
			set {
				if ((this._Col23 != value)) {
					this._Col23 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col24", DbType="NVarChar(50)")]
		public string Col24 {
			get {
				return this._Col24;
			}
			set {
				if ((this._Col24 != value)) {
					this._Col24 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col25", DbType="NVarChar(50)")]
		public string Col25 {
			get {
				return this._Col25;
			}
			set {
				if ((this._Col25 != value)) {
					this._Col25 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col26", DbType="NVarChar(50)")]
		public string Col26 {
			get {
				return this._Col26;
			}
			set {
				if ((this._Col26 != value)) {
					this._Col26 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col27", DbType="NVarChar(50)")]
		public string Col27 {
			get {
				return this._Col27;
			}
			set {
				if ((this._Col27 != value)) {
					this._Col27 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col28", DbType="NVarChar(50)")]
		public string Col28 {
			get {
				return this._Col28;
			}
			set {
				if ((this._Col28 != value)) {
					this._Col28 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col29", DbType="NVarChar(50)")]
		public string Col29 {
			get {
				return this._Col29;
			}
			set {
				if ((this._Col29 != value)) {
					this._Col29 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col30", DbType="NVarChar(50)")]
		public string Col30 {
			get {
				return this._Col30;
			}
			set {
				if ((this._Col30 != value)) {
					this._Col30 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col31", DbType="NVarChar(50)")]
		public string Col31 {
			get {
				return this._Col31;
			}
			set {
				if ((this._Col31 != value)) {
					this._Col31 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col32", DbType="NVarChar(50)")]
		public string Col32 {
			get {
				return this._Col32;
			}
			set {
				if ((this._Col32 != value)) {
					this._Col32 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col33", DbType="NVarChar(50)")]
		public string Col33 {
			get {
				return this._Col33;
			}
			set {
				if ((this._Col33 != value)) {
					this._Col33 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col34", DbType="NVarChar(50)")]
		public string Col34 {
			get {
				return this._Col34;
			}
			set {
				if ((this._Col34 != value)) {
					this._Col34 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col35", DbType="NVarChar(50)")]
		public string Col35 {
			get {
				return this._Col35;
			}
			set {
				if ((this._Col35 != value)) {
					this._Col35 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col36", DbType="NVarChar(50)")]
		public string Col36 {
			get {
				return this._Col36;
			}
			set {
				if ((this._Col36 != value)) {
					this._Col36 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col37", DbType="NVarChar(50)")]
		public string Col37 {
			get {
				return this._Col37;
			}
			set {
				if ((this._Col37 != value)) {
					this._Col37 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col38", DbType="NVarChar(50)")]
		public string Col38 {
			get {
				return this._Col38;
			}
			set {
				if ((this._Col38 != value)) {
					this._Col38 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col39", DbType="NVarChar(50)")]
		public string Col39 {
			get {
				return this._Col39;
			}
			set {
				if ((this._Col39 != value)) {
					this._Col39 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col40", DbType="NVarChar(50)")]
		public string Col40 {
			get {
				return this._Col40;
			}
			set {
				if ((this._Col40 != value)) {
					this._Col40 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col41", DbType="NVarChar(50)")]
		public string Col41 {
			get {
				return this._Col41;
			}
			set {
				if ((this._Col41 != value)) {
					this._Col41 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col42", DbType="NVarChar(50)")]
		public string Col42 {
			get {
				return this._Col42;
			}
			set {
				if ((this._Col42 != value)) {
					this._Col42 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col43", DbType="NVarChar(50)")]
		public string Col43 {
			get {
				return this._Col43;
			}
			set {
				if ((this._Col43 != value)) {
					this._Col43 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col44", DbType="NVarChar(50)")]
		public string Col44 {
			get {
				return this._Col44;
			}
			set {
				if ((this._Col44 != value)) {
					this._Col44 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col45", DbType="NVarChar(50)")]
		public string Col45 {
			get {
				return this._Col45;
			}
			set {
				if ((this._Col45 != value)) {
					this._Col45 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col46", DbType="NVarChar(50)")]
		public string Col46 {
			get {
				return this._Col46;
			}
			set {
				if ((this._Col46 != value)) {
					this._Col46 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col47", DbType="NVarChar(50)")]
		public string Col47 {
			get {
				return this._Col47;
			}
			set {
				if ((this._Col47 != value)) {
					this._Col47 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col48", DbType="NVarChar(50)")]
		public string Col48 {
			get {
				return this._Col48;
			}
			set {
				if ((this._Col48 != value)) {
					this._Col48 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col49", DbType="NVarChar(50)")]
		public string Col49 {
			get {
				return this._Col49;
			}
			set {
				if ((this._Col49 != value)) {
					this._Col49 = value;
				}
			}
		}
	}

	public class DataProtectionResult {
		
		private string _RowType;
		
		private string _Col0;
		
		private string _Col1;
		
		public DataProtectionResult() {
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowType", DbType="NVarChar(100)")]
		public string RowType {
			get {
				return this._RowType;
			}
			set {
				if ((this._RowType != value)) {
					this._RowType = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col0", DbType="NVarChar(MAX)")]
		public string Col0 {
			get {
				return this._Col0;
			}
			set {
				if ((this._Col0 != value)) {
					this._Col0 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Col1", DbType="NVarChar(MAX)")]
		public string Col1 {
			get {
				return this._Col1;
			}
			set {
				if ((this._Col1 != value)) {
					this._Col1 = value;
				}
			}
		}
	}
}
namespace ReportGenerator.DataAccess.Linq2Sql.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost\\SQLEXPRESS;Initial Catalog=REPORTCONFIG;Integrated Security" +
            "=True")]
        public string ReportConfigConnectionString {
            get {
                return ((string)(this["ReportConfigConnectionString"]));
            }
        }
    }
}
