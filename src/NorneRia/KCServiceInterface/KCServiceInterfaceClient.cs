namespace NorneRia.KCServiceInterface {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class KCServiceInterfaceClient : System.ServiceModel.DuplexClientBase<IKCServiceInterface>, IKCServiceInterface {
        public KCServiceInterfaceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public KCServiceInterfaceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public KCServiceInterfaceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public KCServiceInterfaceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public KCServiceInterfaceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool Subscribe(string username, string password) {
            return base.Channel.Subscribe(username, password);
        }
        
        public System.Threading.Tasks.Task<bool> SubscribeAsync(string username, string password) {
            return base.Channel.SubscribeAsync(username, password);
        }
        
        public void Unsubscribe() {
            base.Channel.Unsubscribe();
        }
        
        public System.Threading.Tasks.Task UnsubscribeAsync() {
            return base.Channel.UnsubscribeAsync();
        }
        
        public void RemoteRelease(int keyconductorID, int solvirioID, int userID, byte reasonCode) {
            base.Channel.RemoteRelease(keyconductorID, solvirioID, userID, reasonCode);
        }
        
        public System.Threading.Tasks.Task RemoteReleaseAsync(int keyconductorID, int solvirioID, int userID, byte reasonCode) {
            return base.Channel.RemoteReleaseAsync(keyconductorID, solvirioID, userID, reasonCode);
        }
        
        public void EmergencyRelease(int keyconductorID, int userID, byte reasonCode) {
            base.Channel.EmergencyRelease(keyconductorID, userID, reasonCode);
        }
        
        public System.Threading.Tasks.Task EmergencyReleaseAsync(int keyconductorID, int userID, byte reasonCode) {
            return base.Channel.EmergencyReleaseAsync(keyconductorID, userID, reasonCode);
        }
        
        public void Ping() {
            base.Channel.Ping();
        }
        
        public System.Threading.Tasks.Task PingAsync() {
            return base.Channel.PingAsync();
        }
    }
}
