/*
 * Keeps the app's Configuracion record in the shared DatabaseContext. The parameterless Get treats
 * the table as one settings row: it returns the first stored row, or creates and saves a default
 * one on first use, so callers always get a record back. Update shows toasts through
 * Acr.UserDialogs before and after it saves.
 */
using BraneVel.Constants;
using BraneVel.Interfases;
using BraneVel.Services;
using GaldaLio;
using GaldaLio.Models;
using GaldaLio.ModelsResponse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;

namespace BraneVel.Repositories
{
    [Preserve(AllMembers = true)]
    public class ConfigurationRepositories : IConfigurationRepositories
    {
        private DatabaseContext _databaseContext;

        public ConfigurationRepositories(DatabaseContext _context)
        {
            _databaseContext = _context;
        }

        public async Task<Configuracion> Create(Configuracion obj)
        {
            

            await _databaseContext.SaveItemAsync(obj, true);
            
            return obj;
        }

        public Task<bool> Delete(long Id)
        {
            throw new NotImplementedException();
        }

        public async Task<Configuracion> Get(long Id)
        {
            return await _databaseContext.GetItemAsync<Configuracion>(Id);
        }

        public async Task<Configuracion> Get()
        {
            List<Configuracion> configuraciones = await _databaseContext.GetItemsAsync<Configuracion>();
            // An empty table means no settings yet; the default row is saved before it is
            // returned, so later calls find it instead of creating another.
            if (configuraciones.Count == 0)
            {
                // Defaults set here: Loggeado false, CorrelativoPedido 0, TipoCalculoIva 0,
                // UltimaActualizacion today and an empty VersionProductos; other fields keep
                // Configuracion's own defaults.
                Configuracion configuracion = new Configuracion()
                {
                    Loggeado = false,
                    CorrelativoPedido = 0,
                    TipoCalculoIva = 0,
                    UltimaActualizacion = DateTime.Today,
                    VersionProductos = "",
                    
                };

               
                await _databaseContext.SaveItemAsync(configuracion,true);
                
                return configuracion;
            }
            else
            {

                // If several rows exist, only the first one GetItemsAsync returns is used.
                return configuraciones.First();
            }
        }

        public async Task<ICollection<Configuracion>> Gets()
        {
            return await _databaseContext.GetItemsAsync<Configuracion>();
        }

        public async Task<Configuracion> Update(Configuracion obj)
        {
            // These toasts appear on every save, including the saves that LoginRepositories makes
            // during login and logout.
            UserDialogs.Instance.Toast("Actualizando configuracion");
            await _databaseContext.SaveItemAsync(obj, false);
            UserDialogs.Instance.Toast("Configuracion Actualizada");

            return obj;
        }
    }
}
