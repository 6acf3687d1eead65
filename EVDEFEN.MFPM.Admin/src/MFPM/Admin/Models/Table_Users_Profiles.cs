using System;
using System.Web.Script.Serialization;

namespace EVDEFEN.MFPM.Admin.Models
{
    [Serializable]
    public class Table_Users_Profiles
    {
        public int ProfileId { get; set; }
        public int ClientId { get; set; }
        public string ProfileName { get; set; }
        public User_Menus Menus { get; set; }
        public User_Mails Mails { get; set; }
        public User_Permissions Permissions { get; set; }

        public Table_Users_Profiles()
        {
            Menus = new User_Menus();
            Mails = new User_Mails();
            Permissions = new User_Permissions();
        }

        [Serializable]
        public class User_Menus
        {
            public bool View_Management { get; set; }
            public bool View_Management_Graphs { get; set; }
            public bool View_Management_Logs { get; set; }
            public bool View_Management_SubClients { get; set; }
            public bool View_Monitoring { get; set; }
            public bool View_Monitoring_Places { get; set; }
            public bool View_Monitoring_Map { get; set; }
            public bool View_Monitoring_Errors { get; set; }
            public bool View_Monitoring_Calls { get; set; }
            public bool View_Monitoring_CallsToner { get; set; }
            public bool View_Invoice { get; set; }
            public bool View_Invoice_Counters { get; set; }
            public bool View_Invoice_Billing { get; set; }
            public bool View_Invoice_Franshise { get; set; }
            public bool View_Management_FaturamentoMassa { get; set; }
            public bool View_Management_Fornecedores { get; set; }
            public bool View_Config { get; set; }
            public bool View_Config_Places { get; set; }
            public bool View_Config_Printers { get; set; }
            public bool View_Config_Users { get; set; }
            public bool View_Config_Costs { get; set; }
            public bool View_Config_CostCenters { get; set; }
            public bool View_Config_Supplies { get; set; }
            public bool View_Config_Warnings { get; set; }
            public bool View_Config_Chamados { get; set; }
            public bool View_Config_Cotas { get; set; }
            public bool View_Estoque_FormasPagamentos { get; set; }
            public bool View_Estoque_CategoriaProdutos { get; set; }
            public bool View_Estoque_Fabricantes { get; set; }
            public bool View_Estoque_Modelos { get; set; }
            public bool View_Estoque_Produto { get; set; }
            public bool View_Estoque_ProdutoModelo { get; set; }
            public bool View_Estoque_Estoque { get; set; }
            public bool View_Estoque_Pedido { get; set; }
            public bool view_statusVisaoGeral { get; set; }
            public bool view_eventosDoSistema { get; set; }
            public bool view_gerenciarAgentesDeColeta { get; set; }
            public bool view_gerenciarSubClientes { get; set; }
            public bool view_Faturamento { get; set; }
            public bool View_Estoque { get; set; }

        }

        [Serializable]
        public class User_Mails
        {
            public bool Mail_Status { get; set; }
            public bool Mail_PrinterErrors { get; set; }
            public bool Mail_Maintenances { get; set; }
            public bool Mail_ChamadoSuprimentos { get; set; }
            public bool Mail_SubClienteInformationsLess { get; set; }
            public bool Mail_Cotas { get; set; }
        }

        [Serializable]
        public class User_Permissions
        {
            public bool Manage_Users { get; set; }
            public bool Manage_Places { get; set; }
            public bool Manage_CadEditPlaces { get; set; }
            public bool Manage_Printers { get; set; }
            public bool Manage_Costs { get; set; }
            public bool Manage_CostCenters { get; set; }
            public bool AutoAddPlaces { get; set; }
            public bool AutoAddSubClients { get; set; }
            public bool Exports { get; set; }
            public bool Manage_Faturamento { get; set; }
            public bool Manage_Fornecedores { get; set; }
        }
    }
}
