#pragma warning disable 1591

namespace Nt.Tool.SysWebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BrandInfo {
        
        private int brandIdField;
        
        private string brandNameField;
        
        private string brandImgField;
        
        private string brandDriveField;
        
        private int brandSotrField;
        
        private string barnadHardwareField;
        
        private string brandDrive64Field;

        /// <remarks/>
        public int BrandId {
            get {
                return this.brandIdField;
            }
            set {
                this.brandIdField = value;
            }
        }
        
        /// <remarks/>
        public string BrandName {
            get {
                return this.brandNameField;
            }
            set {
                this.brandNameField = value;
            }
        }
        
        /// <remarks/>
        public string BrandImg {
            get {
                return this.brandImgField;
            }
            set {
                this.brandImgField = value;
            }
        }
        
        /// <remarks/>
        public string BrandDrive {
            get {
                return this.brandDriveField;
            }
            set {
                this.brandDriveField = value;
            }
        }
        
        /// <remarks/>
        public int BrandSotr {
            get {
                return this.brandSotrField;
            }
            set {
                this.brandSotrField = value;
            }
        }
        
        /// <remarks/>
        public string BarnadHardware {
            get {
                return this.barnadHardwareField;
            }
            set {
                this.barnadHardwareField = value;
            }
        }
        
        /// <remarks/>
        public string BrandDrive64 {
            get {
                return this.brandDrive64Field;
            }
            set {
                this.brandDrive64Field = value;
            }
        }
    }
}

#pragma warning restore 1591
