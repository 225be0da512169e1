// Stand-in for the terminal's devices: the H-bridge sprayer controller, the guided vehicle
// controller, the alarm records they collect and the monitor of the devices working per
// application. MaquinaSimulada seeds them from the data file and moves them on each second.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados
{
    /// <summary>A moment as the devices record it.</summary>
    public record DataHora(DateTime Valor)
    {
        public DateTime ToDateTime() => Valor;
    }

    public record IdentidadeApontamentoAlarme(string IdentidadeAlarme, DataHora DataHora);

    /// <summary>An alarm raised by a device, in full.</summary>
    public record ApontamentoAlarme(IdentidadeApontamentoAlarme Identidade);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados
{
    using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

    public record IdentidadeApontamentoAlarmeResumido(string IdentidadeAlarme, DataHora DataHora);

    /// <summary>An alarm raised by a device, summarised.</summary>
    public record ApontamentoAlarmeResumido(IdentidadeApontamentoAlarmeResumido Identidade);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.EmitirAlarme.Mensagens
{
    /// <summary>One row of an alarm list.</summary>
    public record AlarmData(string Name, DateTime DataHora, bool AlarmeResumido);
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao
{
    using Solribex.Mathematics.Model.Dimensions.Length;
    using Solribex.Mathematics.Model.Geographic;

    /// <summary>An ICommand over an action that takes the command's parameter.</summary>
    public class ComandoDoControlador : ICommand
    {
        private readonly Action<object> acao;

        public ComandoDoControlador(Action<object> acao)
        {
            this.acao = acao;
        }

        /// <summary>Never raised: the command can always execute.</summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => acao(parameter);
    }

    /// <summary>What a controller reports: on or off, section cut-off and where it is.</summary>
    public record StatusControlador(bool? Status, bool? CorteSecao, Position2D Posicao);

    public record Secao(Metre Largura);

    public record SessaoDeTrabalho(List<Secao> Secoes);

    public record ConfiguracaoControlador(SessaoDeTrabalho SessaoDeTrabalho);

    /// <summary>The controller a device is connected to.</summary>
    public class Controlador
    {
        public StatusControlador StatusControlador { get; set; }
        public ConfiguracaoControlador ConfiguracaoControlador { get; set; }

        public override string ToString() => $"{StatusControlador}, Secoes = {ConfiguracaoControlador?.SessaoDeTrabalho.Secoes.Count}";
    }

    /// <summary>Base of the controller stand-ins: raises the change of a property.</summary>
    public abstract class ModeloAplicacaoControladorBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Controlador Controlador { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string nome = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }
    }
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao
{
    using Solribex.Maquina.Controladores.ModeloAplicacao;
    using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
    using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
    using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
    using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
    using Solribex.Mathematics.Infraestrutura.Math;

    public record ParametrosPulverizacao
    {
        public float? CapacidadeDoTanque { get; set; }
        public float? NivelAlarmeTanque { get; set; }
    }

    public enum EstadoDaMaquina
    {
        Trabalhando,
        EmTranslado,
        Parado,
    }

    /// <summary>What the sprayer measures; each change is raised.</summary>
    public class IndicadoresPulverizacao : INotifyPropertyChanged
    {
        private float? capacidadeTanqueAtual;

        public event PropertyChangedEventHandler PropertyChanged;

        public float? CapacidadeTanqueAtual
        {
            get => capacidadeTanqueAtual;
            set
            {
                capacidadeTanqueAtual = value;
                OnPropertyChanged();
            }
        }

        public double? RendimentoHectare { get; set; }
        public Segundos TempoTrabalhado { get; set; } = new(0);
        public Segundos TempoEmTranslado { get; set; } = new(0);
        public Segundos TempoParado { get; set; } = new(0);
        public EstadoDaMaquina Estado { get; set; }

        /// <summary>Adds the time to the current state's time.</summary>
        public void Avancar(double segundos)
        {
            switch (Estado)
            {
                case EstadoDaMaquina.Trabalhando:
                    TempoTrabalhado = new(TempoTrabalhado.Value + segundos);
                    OnPropertyChanged(nameof(TempoTrabalhado));
                    break;
                case EstadoDaMaquina.EmTranslado:
                    TempoEmTranslado = new(TempoEmTranslado.Value + segundos);
                    OnPropertyChanged(nameof(TempoEmTranslado));
                    break;
                default:
                    TempoParado = new(TempoParado.Value + segundos);
                    OnPropertyChanged(nameof(TempoParado));
                    break;
            }
        }

        public override string ToString() =>
            $"Tanque {CapacidadeTanqueAtual} L, {RendimentoHectare} ha/h, {Estado}, trabalhado {TempoTrabalhado.Value} s, " +
            $"em translado {TempoEmTranslado.Value} s, parado {TempoParado.Value} s";

        private void OnPropertyChanged([CallerMemberName] string nome = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }
    }

    /// <summary>
    /// The H-bridge sprayer controller: parameters being edited and those applied to the
    /// controller, its indicators (a change of any is raised as a change of Indicadores), status,
    /// sections and alarms.
    /// </summary>
    public class ModeloAplicacaoControladorPulverizacaoPonteH : ModeloAplicacaoControladorBase
    {
        private readonly Func<SessaoDoDispositivo> sessao;

        public ModeloAplicacaoControladorPulverizacaoPonteH(IdentidadeDispositivoControlando identidade,
            Func<SessaoDoDispositivo> sessao, Action<ParametrosPulverizacao> gravarParametros)
        {
            Identidade = identidade;
            this.sessao = sessao;
            Indicadores.PropertyChanged += (_, _) => OnPropertyChanged(nameof(Indicadores));
            ComandoAlteraParametroPulverizacao = new ComandoDoControlador(_ =>
            {
                ParametrosAplicados = Parametros with { };
                gravarParametros(ParametrosAplicados);
                OnPropertyChanged(nameof(ParametrosAplicados));
            });
        }

        public IdentidadeDispositivoControlando Identidade { get; }

        public SessaoDoDispositivo SessaoDoDispositivo => sessao();

        public ParametrosPulverizacao Parametros { get; set; } = new();

        /// <summary>The parameters the controller runs with, as last applied.</summary>
        public ParametrosPulverizacao ParametrosAplicados { get; private set; } = new();

        public IndicadoresPulverizacao Indicadores { get; } = new();

        public ObservableCollection<ApontamentoAlarme> ListBibliotecaAlarme { get; } = new();

        public ObservableCollection<ApontamentoAlarmeResumido> ListBibliotecaAlarmeResumido { get; } = new();

        /// <summary>Applies <see cref="Parametros"/> to the controller.</summary>
        public ICommand ComandoAlteraParametroPulverizacao { get; }

        public override string ToString() =>
            $"Parametros [{Parametros}], Aplicados [{ParametrosAplicados}], Indicadores [{Indicadores}], Controlador [{Controlador}], " +
            $"Alarmes {ListBibliotecaAlarme.Count} + {ListBibliotecaAlarmeResumido.Count} resumidos";
    }

    /// <summary>The platform's flowmeter settings screen.</summary>
    public class ModeloApresentacaoConfiguracoesDoFluxometro : Solribex.Presentation.View.TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoConfiguracoesDoFluxometro(Solribex.Presentation.View.NavigationController navigationController)
            : base(navigationController)
        {
        }
    }
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador
{
    using Solribex.Maquina.Controladores.ModeloAplicacao;
    using Solribex.Mathematics.Model.Geographic;

    /// <summary>The guided vehicle controller: status and position, point A and the imported field shapes.</summary>
    public class ModeloAplicacaoControladorVeiculoGuia : ModeloAplicacaoControladorBase
    {
        private GeoPolygon2D bordadura;
        private GeoPolyLine2D[] linhasGuia = Array.Empty<GeoPolyLine2D>();

        public ModeloAplicacaoControladorVeiculoGuia()
        {
            ComandoImportarBordadura = new ComandoDoControlador(p =>
            {
                bordadura = (GeoPolygon2D)p;
                OnPropertyChanged(nameof(Bordadura));
            });
            ComandoImportarLinhas = new ComandoDoControlador(p =>
            {
                linhasGuia = (GeoPolyLine2D[])p;
                OnPropertyChanged(nameof(LinhasGuia));
            });
        }

        public Position2D PontoA { get; set; }

        /// <summary>The field boundary last imported.</summary>
        public GeoPolygon2D Bordadura => bordadura;

        /// <summary>The guidance lines last imported.</summary>
        public IReadOnlyList<GeoPolyLine2D> LinhasGuia => linhasGuia;

        public ICommand ComandoImportarBordadura { get; }

        public ICommand ComandoImportarLinhas { get; }

        public override string ToString() =>
            $"Controlador [{Controlador}], PontoA {PontoA}, Bordadura {(Bordadura == null ? "nenhuma" : Bordadura.Positions.Length + " pontos")}, " +
            $"Linhas {LinhasGuia.Count}";
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao
{
    using Solribex.Mathematics.Model.Legends;

    /// <summary>A map layer of a device: how it is painted and whether it shows.</summary>
    public class CamadaDoMapa
    {
        public LegendWithPaint Legenda { get; set; }
        public bool Visivel { get; set; } = true;

        public override string ToString() => $"{(Visivel ? "visivel" : "oculta")} {Legenda}";
    }

    public record IdentidadeDispositivoTrabalhandoPorAplicacao(string Nome, IdentidadeTipoAplicacao IdentidadeTipoAplicacao);

    /// <summary>A device working in one application, with its map layers.</summary>
    public class DispositivoTrabalhandoPorAplicacao
    {
        public DispositivoTrabalhandoPorAplicacao(IdentidadeDispositivoTrabalhandoPorAplicacao identidade)
        {
            Identidade = identidade;
        }

        public IdentidadeDispositivoTrabalhandoPorAplicacao Identidade { get; }
        public bool Visivel { get; set; } = true;
        public CamadaDoMapa ColecaoApontamentoAlarme { get; } = new();
        public CamadaDoMapa ColecaoApontamentoAlarmeResumido { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaPontual { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaPontualResumida { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaIntermitente { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaIntermitenteResumida { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaContinua { get; } = new();
        public CamadaDoMapa ColecaoTelemetriaContinuaResumida { get; } = new();

        public override string ToString() =>
            $"{Identidade.Nome} ({Identidade.IdentidadeTipoAplicacao.Nome}) {(Visivel ? "visivel" : "oculto")}, " +
            $"continua {ColecaoTelemetriaContinua}";
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados { internal static class Espaco { } }

namespace Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao
{
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

    public class MonitorDispositivosTrabalhandoPorAplicacao
    {
        public ObservableCollection<DispositivoTrabalhandoPorAplicacao> DispositivosTrabalhandoPorAplicacao { get; } = new();
    }

    /// <summary>The working device selected on the terminal; its job is the one written into the session.</summary>
    public class DispositivoTrabalhando
    {
        private readonly Func<Trabalho> trabalho;

        public DispositivoTrabalhando(Func<Trabalho> trabalho)
        {
            this.trabalho = trabalho;
        }

        public Trabalho Trabalho => trabalho();
    }

    public class MonitorDispositivosTrabalhando
    {
        public DispositivoTrabalhando Selecionado { get; set; }
    }

    /// <summary>Watches the devices working on the terminal.</summary>
    public class MonitorDispositivos
    {
        public MonitorDispositivosTrabalhandoPorAplicacao MonitorDispositivosTrabalhandoPorAplicacao { get; } = new();

        public MonitorDispositivosTrabalhando MonitorDispositivosTrabalhando { get; } = new();

        public override string ToString() =>
            $"{MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Count} dispositivos " +
            $"[{string.Join("; ", MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao)}], " +
            $"trabalho selecionado: {MonitorDispositivosTrabalhando.Selecionado?.Trabalho?.Nome ?? "nenhum"}";
    }
}
