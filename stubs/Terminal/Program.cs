// Stand-in for the terminal host that loads the sprayer app, and for its view. It seeds the
// platform stand-ins from the data file (the default one, or the path given), starts the app
// through its composition root, and after each input line, once the work that line started has
// finished, prints the screen on top. Input: Name runs a command or method, Name=value sets a
// property, < pops the top screen, an empty line prints again.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
using Solribex.Maquina.Simulacao;
using Solribex.Presentation.View;

var caminhoDosDados = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "dados-maquina.json");
var maquina = new MaquinaSimulada(DadosDaMaquina.Carregar(caminhoDosDados));
var despachante = new DespachanteDeInterface();
var navegacao = new NavigationController();
var messageDialog = new MessageDialog(Console.Out);
TaskCompletionSource<string> caminhoPedido = null;
var openFileDialog = new OpenFileDialog(extensoes =>
{
    Console.WriteLine($"[OpenFileDialog {string.Join(", ", extensoes)}] caminho do arquivo na proxima linha (vazia cancela)");
    caminhoPedido = new TaskCompletionSource<string>();
    return caminhoPedido.Task;
});
using var parar = new CancellationTokenSource();
using var linhaTratada = new SemaphoreSlim(0);
var imprimir = false;

despachante.Post(_ =>
{
    var startup = ComposicaoAplicativoPulverizacao.Criar(maquina.Bus, messageDialog, navegacao, openFileDialog, despachante,
        maquina.ControladorPulverizacao, maquina.ControladorVeiculo, maquina.MonitorDispositivos);
    startup.Iniciar(parar.Token).ContinueWith(_ =>
    {
        Console.WriteLine("Tela inicial fechada: o aplicativo terminou.");
        parar.Cancel();
    });
    imprimir = true;
}, null);

new Thread(() =>
{
    linhaTratada.Wait();
    while (true)
    {
        var linha = Console.ReadLine();
        if (linha == null)
        {
            despachante.Post(_ => parar.Cancel(), null);
            return;
        }

        despachante.Post(_ =>
        {
            Console.WriteLine($"> {linha}");
            Tratar(linha);
            imprimir = true;
        }, null);
        linhaTratada.Wait();
    }
}) { IsBackground = true }.Start();

using var relogio = new Timer(_ => despachante.Post(_ => maquina.Avancar(), null), null, 1000, 1000);

despachante.Rodar(() =>
{
    if (!imprimir)
    {
        return;
    }

    imprimir = false;
    Imprimir();
    linhaTratada.Release();
}, parar.Token);

void Tratar(string linha)
{
    if (caminhoPedido != null)
    {
        var pedido = caminhoPedido;
        caminhoPedido = null;
        pedido.SetResult(linha.Trim());
        return;
    }

    linha = linha.Trim();
    var topo = navegacao.Topo;
    if (linha.Length == 0 || topo == null)
    {
        return;
    }

    if (linha == "<")
    {
        _ = navegacao.PopAsync(topo);
        return;
    }

    var tipo = topo.GetType();
    var igual = linha.IndexOf('=');
    var nome = igual < 0 ? linha : linha[..igual].Trim();
    try
    {
        if (igual >= 0)
        {
            var propriedade = tipo.GetProperty(nome);
            if (propriedade?.SetMethod?.IsPublic != true)
            {
                Console.WriteLine($"Nao ha propriedade gravavel '{nome}' em {tipo.Name}.");
                return;
            }

            propriedade.SetValue(topo, Converter(linha[(igual + 1)..].Trim(), propriedade.PropertyType));
        }
        else if (tipo.GetProperty(nome)?.GetValue(topo) is ICommand comando)
        {
            comando.Execute(null);
        }
        else if (Metodos(tipo).FirstOrDefault(m => m.Name == nome) is { } metodo)
        {
            metodo.Invoke(topo, null);
        }
        else
        {
            Console.WriteLine($"Nao ha comando nem metodo '{nome}' em {tipo.Name}.");
        }
    }
    catch (Exception erro)
    {
        Console.WriteLine($"Erro: {(erro as TargetInvocationException)?.InnerException?.Message ?? erro.Message}");
    }
}

static object Converter(string texto, Type tipo)
{
    var subjacente = Nullable.GetUnderlyingType(tipo);
    if (subjacente != null)
    {
        return texto.Length == 0 ? null : Converter(texto, subjacente);
    }

    return tipo.IsEnum ? Enum.Parse(tipo, texto, true) : Convert.ChangeType(texto, tipo, CultureInfo.InvariantCulture);
}

static IEnumerable<MethodInfo> Metodos(Type tipo) =>
    tipo.GetMethods(BindingFlags.Public | BindingFlags.Instance)
        .Where(m => !m.IsSpecialName && m.GetParameters().Length == 0 && !m.ContainsGenericParameters
                    && m.DeclaringType != typeof(object)
                    && !m.DeclaringType!.Name.StartsWith(nameof(PresentationModelBase), StringComparison.Ordinal));

void Imprimir()
{
    var topo = navegacao.Topo;
    if (topo == null)
    {
        return;
    }

    var tipo = topo.GetType();
    Console.WriteLine($"== {tipo.Name} ==  (pilha: {string.Join(" > ", navegacao.Telas.Select(t => t.GetType().Name))})");
    var comandos = new List<string>();
    foreach (var propriedade in tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                 .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(PresentationModelBase)))
    {
        var valor = propriedade.GetValue(topo);
        if (typeof(ICommand).IsAssignableFrom(propriedade.PropertyType))
        {
            comandos.Add(propriedade.Name);
        }
        else if (valor is IEnumerable itens and not string)
        {
            Console.WriteLine($"  {propriedade.Name}:");
            foreach (var item in itens)
            {
                Console.WriteLine($"    - {item}");
            }
        }
        else
        {
            Console.WriteLine($"  {propriedade.Name} = {valor ?? "(nulo)"}");
        }
    }

    Console.WriteLine($"  Comandos: {string.Join(", ", comandos)}");
    Console.WriteLine($"  Metodos: {string.Join(", ", Metodos(tipo).Select(m => m.Name).Distinct())}");
}
