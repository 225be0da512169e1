/*
 * Backs a page that binds to the sprayer controller, a device monitor handed in through
 * SetMonitorDispositivos, and a back command that pops the page. Starting and finishing the run do
 * no work, so nothing is subscribed or released here.
 */
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSpreader.Aplicativos;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.ModeloApresentacao.Veiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ComunicacaoControlador;
using Solribex.Maquina.Controladores.Mensagens;
using Solribex.Maquina.Mensagens.ModuloOperacao.Mensagens;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray;
using Solribex.Maquina.Controladores.Mensagens.ModuloOperacao;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloApresentacao.Analitico;
using Solribex.Maquina.Controladores.ModeloApresentacao.CodificadorVelocimetro;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Dados.Maps.PosicoesManuais;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using EncosteParedes = Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno.EncosteParedes;
using Solribex.Maquina.Controladores.ModeloApresentacao.CameraVeiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.FatorDeRoteio.Supressores;
using Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno;
using PosicaoDaAntena = Solribex.Maquina.Mensagens.ModuloOperacao.GPS.Dados.PosicaoDaAntena;


namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia
{
    public class ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia :
        PresentationModelBase<Void, Void>
    {
        private readonly NavigationController navigationController;

        private ICommand comandoVoltar;

        /// <summary>
        /// Keeps the navigation controller for the back action and builds the back command once.
        /// Its setter raises a change notification during construction.
        /// </summary>
        public ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia(
            NavigationController navigationController,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH
            )
        {
            this.navigationController = navigationController;

            this.ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;

            this.ComandoVoltar = new SynchronizedCommand(Voltar);
        }

        // Propriedades

        private MonitorDispositivos monitorDispositivos;
        public ICommand ComandoVoltar
        {
            get => comandoVoltar;
            set
            {
                if (Equals(comandoVoltar, value))
                    return;
                comandoVoltar = value;
                OnPropertyChanged(nameof(ComandoVoltar));
            }
        }

        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

        /// <summary>
        /// Null until assigned. Equals skips the notification when the same monitor is set again,
        /// so the view rebinds only for a monitor that compares unequal.
        /// </summary>
        public MonitorDispositivos MonitorDispositivos
        {
            get => monitorDispositivos;
            set
            {
                if (Equals(monitorDispositivos, value))
                    return;
                monitorDispositivos = value;
                OnPropertyChanged(nameof(MonitorDispositivos));
            }
        }

        // Metodos
        public void SetMonitorDispositivos(MonitorDispositivos monitor)
        {
            // Goes through the property so the view is notified of the new monitor.
            MonitorDispositivos = monitor;
        }

        /// <summary>
        /// Nothing to release, because the page adds no subscriptions.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Action of the back command: pops this page through the navigation controller and awaits
        /// the result.
        /// </summary>
        private async void Voltar()
        {
            await navigationController.PopAsync(this).WithSync();
        }
    }
}
