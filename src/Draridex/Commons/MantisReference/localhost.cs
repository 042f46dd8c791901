using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.CodeDom.Compiler;
using System.Web.Services.Description;

namespace Draridex.Commons.MantisReference {
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_versionCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_versionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_statusCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_statusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_prioritiesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_prioritiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_severitiesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_severitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_reproducibilitiesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_reproducibilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_projectionsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_projectionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_etasCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_etasCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_resolutionsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_resolutionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_access_levelsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_access_levelsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_project_statusCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_project_statusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_project_view_statesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_project_view_statesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Web.Services", "2.0.50727.3521")]
    public class mc_enum_view_statesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal mc_enum_view_statesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState) {
            this.results = results;
        }
        public ObjectRef[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ObjectRef[])(this.results[0]));
            }
        }
    }
}
