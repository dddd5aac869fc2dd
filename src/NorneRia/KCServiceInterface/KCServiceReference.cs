namespace NorneRia.KCServiceInterface
{
    using System;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="KCServiceInterface.IKCServiceInterface", CallbackContract=typeof(NorneRia.KCServiceInterface.IKCServiceInterfaceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKCServiceInterface
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKCServiceInterface/Subscribe", ReplyAction="http://tempuri.org/IKCServiceInterface/SubscribeResponse")]
        bool Subscribe(string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IKCServiceInterface/Subscribe", ReplyAction="http://tempuri.org/IKCServiceInterface/SubscribeResponse")]
        System.Threading.Tasks.Task<bool> SubscribeAsync(string username, string password);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/Unsubscribe")]
        void Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/Unsubscribe")]
        System.Threading.Tasks.Task UnsubscribeAsync();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/RemoteRelease")]
        void RemoteRelease(int keyconductorID, int solvirioID, int userID, byte reasonCode);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/RemoteRelease")]
        System.Threading.Tasks.Task RemoteReleaseAsync(int keyconductorID, int solvirioID, int userID, byte reasonCode);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/EmergencyRelease")]
        void EmergencyRelease(int keyconductorID, int userID, byte reasonCode);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/EmergencyRelease")]
        System.Threading.Tasks.Task EmergencyReleaseAsync(int keyconductorID, int userID, byte reasonCode);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/Ping")]
        void Ping();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/Ping")]
        System.Threading.Tasks.Task PingAsync();
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IKCServiceInterfaceCallback
    {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IKCServiceInterface/OnMessage")]
        void OnMessage(int userID, int solvirioID, int keyconductorID, string message);

        [System.ServiceModel.OperationContractAttribute(IsOneWay = true, Action = "http://tempuri.org/IKCServiceInterface/OnPing")]
        void OnPing();
    }
}
