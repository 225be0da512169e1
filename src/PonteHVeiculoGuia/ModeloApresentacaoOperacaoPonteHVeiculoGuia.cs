/*
 * Backs a page by exposing change-notifying properties for the view to bind to: the two
 * controllers given at construction, spreader parameters, a simulated speed and an application
 * width. Each setter compares the new value with the stored one and raises a notification only on
 * a change. Apart from the constructor, which stores the controllers and builds the back command,
 * the class does no work of its own. Starting and finishing the run return at once, and the back
 * command pops the page.
 */
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSpreader.Aplicativos;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.ModeloApresentacao.Veiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Emissor;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.Mensagens.ComputadorDeRota;
using Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ComunicacaoControlador;
using Solribex.Maquina.Controladores.Mensagens.Relatorios;
using Solribex.Maquina.Controladores.Mensagens;
using Solribex.Maquina.Embarcado.Componentes.Mensagens;
using Solribex.Maquina.Mensagens.ModuloOperacao.Mensagens;
using Solribex.Maquina.Mensagens.ModuloOperacao.Relatorios.Mensagens;
using Solribex.Mathematics.Model.Geometry;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.ModuloSupervisorio;
using Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray;
using Solribex.Maquina.Controladores.Mensagens.ModuloOperacao;
using Solribex.Mathematics.Infraestrutura.Math;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloApresentacao.Analitico;
using Solribex.Maquina.Controladores.ModeloMapa.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.CodificadorVelocimetro;
using Solribex.Mathematics.Model.Geometry.Vectors;
using Solribex.Maquina.Controladores.Mensagens.Relatorios.ProducaoDoTrabalho;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloThornton.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Dados.Maps.PosicoesManuais;
using Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.Aplicativos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using EncosteParedes = Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno.EncosteParedes;
using Solribex.Maquina.Controladores.ModeloApresentacao.CameraVeiculo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.FatorDeRoteio.Supressores;
using Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno;
using Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ModeloAplicacaoControlador;
using PosicaoDaAntena = Solribex.Maquina.Mensagens.ModuloOperacao.GPS.Dados.PosicaoDaAntena;
using Segundos = Solribex.Mathematics.Infraestrutura.Math.Segundos;


namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia
{
    public class ModeloApresentacaoOperacaoPonteHVeiculoGuia :
    PresentationModelBase<Void, Void>
    {
        private readonly NavigationController navigationController;

        /// <summary>
        /// Backing fields for the notifying properties. The parameters, speed and width start at
        /// null and zero until assigned.
        /// </summary>
        private ICommand comandoVoltar;
        private ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH;
        private ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia;
        private ParametrosAplicativoSpreader parametrosAplicativoSpreader;

        /// <summary>
        /// Assigns the controllers through their setters, so each one raises a change notification
        /// during construction. The back command is built once.
        /// </summary>
        public ModeloApresentacaoOperacaoPonteHVeiculoGuia(
            NavigationController navigationController,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia
            )
        {

            this.navigationController = navigationController;

            this.ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
            this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

            this.ComandoVoltar = new SynchronizedCommand(Voltar);
        }

        // Propriedades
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

        /// <summary>
        /// Settable after construction. Replacing the controller notifies the view, while assigning
        /// the same instance, or one that Equals treats as equal, does nothing.
        /// </summary>
        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH
        {
            get => modeloAplicacaoControladorPulverizacaoPonteH;
            set
            {
                if (Equals(modeloAplicacaoControladorPulverizacaoPonteH, value))
                    return;
                modeloAplicacaoControladorPulverizacaoPonteH = value;
                OnPropertyChanged(nameof(ModeloAplicacaoControladorPulverizacaoPonteH));
            }
        }

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia
        {
            get => modeloAplicacaoControladorVeiculoGuia;
            set
            {
                if (Equals(modeloAplicacaoControladorVeiculoGuia, value))
                    return;
                modeloAplicacaoControladorVeiculoGuia = value;
                OnPropertyChanged(nameof(ModeloAplicacaoControladorVeiculoGuia));
            }
        }

        /// <summary>
        /// Starts null; nothing in this class reads it.
        /// </summary>
        public ParametrosAplicativoSpreader ParametrosAplicativoSpreader
        {
            get => parametrosAplicativoSpreader;
            set
            {
                if (Equals(parametrosAplicativoSpreader, value))
                    return;
                parametrosAplicativoSpreader = value;
                OnPropertyChanged(nameof(ParametrosAplicativoSpreader));
            }
        }

        private float velocidadeSimulada;
        /// <summary>
        /// Exact float comparison, so any change, however small, raises a notification. NaN never
        /// equals itself, so assigning NaN again raises a notification every time.
        /// </summary>
        public float VelocidadeSimulada
        {
            get => velocidadeSimulada;
            set
            {
                if (velocidadeSimulada == value) return;
                velocidadeSimulada = value;
                OnPropertyChanged(nameof(VelocidadeSimulada));
            }
        }

        private double larguraDaAplicacao;
        /// <summary>
        /// Same rule as VelocidadeSimulada, with double precision.
        /// </summary>
        public double LarguraDaAplicacao
        {
            get => larguraDaAplicacao;
            set
            {
                if (larguraDaAplicacao == value) return;
                larguraDaAplicacao = value;
                OnPropertyChanged(nameof(LarguraDaAplicacao));
            }
        }

        /// <summary>
        /// No subscriptions to undo.
        /// </summary>
        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is loaded at start; the view binds to the properties as they stand.
        /// </summary>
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
