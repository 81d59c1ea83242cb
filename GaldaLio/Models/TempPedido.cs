using GaldaLio.Interfaces;
using SQLite;
using System;

namespace GaldaLio.Models
{
    /// <summary>
    /// Draft order that also carries customer fields, so it can be saved for a customer created on
    /// the device.
    /// </summary>
    public class TempPedido : IPedido, ICliente
    {
        /// <summary>
        /// Not AutoIncrement. IdPedido must be set by the caller before insert, and inserting with
        /// 0 twice fails.
        /// </summary>
        [PrimaryKey]
        public long IdPedido { get; set; }

        //Id del cliente proveniente del servidor
        public long IdCliente { get; set; }

        //Id del Cliente en el dispositivo movil en caso de que el cliente no esté sincronizado en el servidor.
        public string IdInterno { get; set; }

        public string Rif { get; set; }

        public string RazonSocial { get; set; }

        public string Direccion { get; set; }

        public string Email { get; set; }

        public string Telefono { get; set; }

        public int Correlativo { get; set; }

        public string PersonaContacto { get; set; }

        /// <summary>
        /// Campo calculado. Nro Vendedor + "-" + Correlativo del pedido;
        /// </summary>
        public string CodigoPedido { get { return NroVendedor + "-" + Correlativo; } private set { } }


        public DateTime FechaPedido { get; set; }

        public long IdVendedor { get; set; }
        public string NombreVendedor { get; set; }
        public string NroVendedor { get; set; }

        public decimal Exento { get; set; }
        public decimal BaseImponible1 { get; set; }
        public decimal BaseImponible2 { get; set; }
        public decimal BaseImponible3 { get; set; }
        public decimal ValorIva1 { get; set; }
        public decimal ValorIva2 { get; set; }
        /// <summary>
        /// Each index carries the tax of the lines whose TipoIva has that value.
        /// </summary>
        public decimal ValorIva3 { get; set; }

        /// <summary>
        /// Total solicitado al momento de crear el pedido
        /// </summary>
        public decimal TotalSolicitado { get; set; }
        /// <summary>
        /// Total Confirmado en la aprovación del pedido en el servidor, si el admin hace modificaciones sobre el pedido
        /// </summary>
        public decimal TotalConfirmado { get; set; }

        /// <summary>
        /// Cantidad de Líneas de Registros que tiene el pedido
        /// Cantidad de Líneas = Cantidad de Registros en la tabla TempPedidoDetalle
        /// </summary>
        public int CantidadRegistros { get; set; }

        /// <summary>
        /// Contará las cantidades totales de todos los productos incluidos en el pedido.
        /// Ej: 1 línea con un (1) producto, 1 línea con dos unds= PedidoDetalle.CantidadRegistros = 2;
        /// PedidoDetalle.CantidadProductos= 3
        /// </summary>
        public decimal CantidadProductos { get; set; }

        /// <summary>
        /// Si un cliente es registrado en el dispositivo, el pedido aún no ha sido confirmado por el admin
        /// el pedido se queda en status 0 y se crea la variable en el cliente StatusIdInterno con status 0.
        /// Pedidos en Status 0: solo se mostrará en el dispositivo.
        /// Si un admin confirma el cliente, se le asigna el Id de servidor, se confirma y se cambia el status a 0. Si el sistema del servidor soporta otro servidor tercero, el cliente podrá ir con Status 0 y le recibe el IdTercero.
        /// Si un cliente se añade directamente desde el dispositivo y el pedido es enviado directamente, el cliente se añade con Status 1.
        /// 0. Pedido Pendiente
        /// 1. Pedido Enviado
        /// 2. Pedido Aprobado
        /// 4. Pedido Despachado
        /// 5. Pedido Anulado
        /// </summary>
        public int StatusPedido { get; set; }

        public double Longitud { get; set; }
        public double Latitud { get; set; }
        public bool CoordenadasValidadas { get; set; }
        public string Observaciones { get; set; }
        public string IdZona { get; set; }

        /// <summary>
        /// Is 0 until the server accepts the customer.
        /// </summary>
        public long IdClienteServidor { get; set; }
    }
}
