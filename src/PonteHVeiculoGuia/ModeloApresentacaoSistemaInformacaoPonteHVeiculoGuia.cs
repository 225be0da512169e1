/*
 * Loads two read-only texts for an information screen: the device serial number and a version
 * line. Each is requested over the bus from the constructor. Both requests run as async void calls
 * that are not awaited, so the screen opens at once and each property raises PropertyChanged
 * later, when its reply is accepted. Until then, or when a reply is rejected, the text stays
 * empty. The version line joins this assembly's version with the reply's last-update value.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using SolribexExtensions = Solribex.Presentation.View.UseCase.SolribexExtensions;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly NavigationController navigationController;

    private string textoNumeroSerieDispositivo = string.Empty;
    /// <summary>
    /// Written as an out argument of TryGetValue, so every reply overwrites it, including replies
    /// that are then rejected.
    /// </summary>
    private NumeroSerieDoDispositivo? numeroSerieDispositivo;
    private ICommand comandoVoltar;
    private string textoVersionInfo = string.Empty;

    private Versao? versionInfo;

    private int numVersao;
    
    public ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia(Bus bus, NavigationController navigationController)
    {
        this.bus = bus;
        this.navigationController = navigationController;

        // Each call runs only until its first await and then returns. The order of the two replies
        // is not fixed.
        GetNumeroDeSerieDispositivo();
        GetInformacaoVersao();
        
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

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

    public string NumeroSerieDispositivo
    {
        get => textoNumeroSerieDispositivo;
        private set
        {
            if (string.Equals(textoNumeroSerieDispositivo, value, StringComparison.Ordinal))
                return;
            

            textoNumeroSerieDispositivo = value;
            OnPropertyChanged(nameof(NumeroSerieDispositivo));
        }
    }

    public string VersionInfo
    {
        get => textoVersionInfo;
        private set
        {
            if (string.Equals(textoVersionInfo, value, StringComparison.Ordinal))
                return;
            
            textoVersionInfo = value;
            OnPropertyChanged(nameof(VersionInfo));
        }
    }

    public int NumVersao
    {
        get => numVersao;
        private set
        {
            if (numVersao == value) return;

            numVersao = value;
            OnPropertyChanged(nameof(NumVersao));
        }
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }

    private async void GetNumeroDeSerieDispositivo()
    {
        try
        {
            var result = await bus.Send(new ObterNumeroSerieDoDispositivo()).WithSync();

            // The text is accepted only when a value is present, the warning is Nenhum and the
            // value is not null. Every other case leaves the previous text, which starts empty.
            if (!result.TryGetValue(out numeroSerieDispositivo, out AvisosDispositivo aviso) || aviso != AvisosDispositivo.Nenhum || numeroSerieDispositivo == null)
                return;

            NumeroSerieDispositivo = numeroSerieDispositivo.NumeroSerie;
        }
        catch (Exception ex) when (ex.Message == "The table 'dispositivo'.' was not found.")
        {
        }
    }

    private async void GetInformacaoVersao()
    {
        Result<Versao, AvisosVersao> result;
        // A request that throws, such as a timeout or a missing handler, leaves the version empty.
        try
        {
            result = await bus.Send(new ObterVersao(IdentidadeDispositivo.Nenhum)).WithSync();
        }
        catch (Exception)
        {
            return;
        }

        // The same three-part acceptance test as for the serial number. A rejected reply leaves
        // VersionInfo empty.
        if (!result.TryGetValue(out versionInfo, out AvisosVersao aviso) || aviso != AvisosVersao.Nenhum || versionInfo == null)
            return;

        var stringBuilder = new StringBuilder();

        stringBuilder.Append(Assembly
            .GetExecutingAssembly()
            .GetName()
            .Version?.ToString());
        stringBuilder.Append(' ');
        stringBuilder.Append(versionInfo.UltimaAtualizacao);
        VersionInfo = stringBuilder.ToString();
    }

    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }
}
