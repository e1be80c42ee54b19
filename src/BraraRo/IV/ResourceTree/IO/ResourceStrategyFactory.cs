/*
 * Keeps a static registry that maps predicates over IResourceNode to factories for load, save,
 * delete and prepare strategies, and picks a strategy for a resource by testing those predicates.
 * Every Register and Get call first runs Init if it has not run yet, so the built-in strategies
 * are registered before any outside registration or lookup. Load, save and prepare lookups walk
 * the predicates in reverse enumeration order and return the first match, or null with a warning.
 * Delete keeps the last match it sees and otherwise falls back to a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraRo.IV.Common;
using BraraRo.IV.ResourceTree;
using BraraRo.IV.ResourceTree.IO;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    /// <summary>
    /// 资源策略工厂
    /// </summary>
    public sealed class ResourceStrategyFactory
    {
        /// <summary>
        /// The class is only used through its static members.
        /// </summary>
        private ResourceStrategyFactory() { }
        /// <summary>
        /// Set at the start of Init; every Register and Get method checks it, so Init runs on the
        /// first call to any of them.
        /// </summary>
        private static bool init = false;
        /// <summary>
        /// Keys are delegate instances, so two registrations of the same static Match method
        /// compare equal and the second is ignored; each value builds a strategy from a Uri.
        /// </summary>
        private static Dictionary<Predicate<IResourceNode>, Func<Uri, ILoadStrategy>> LoadStrategies = new Dictionary<Predicate<IResourceNode>, Func<Uri, ILoadStrategy>>();
        private static Dictionary<Predicate<IResourceNode>, Func<Uri, ISaveStrategy>> SaveStrategies = new Dictionary<Predicate<IResourceNode>, Func<Uri, ISaveStrategy>>();
        private static Dictionary<Predicate<IResourceNode>, Func<Uri, IDeleteStrategy>> DeleteStrategies = new Dictionary<Predicate<IResourceNode>, Func<Uri, IDeleteStrategy>>();
        /// <summary>
        /// Prepare factories take no Uri, unlike the other three kinds.
        /// </summary>
        private static Dictionary<Predicate<IResourceNode>, Func<PrepareStrategy>> PrepareStrategies = new Dictionary<Predicate<IResourceNode>, Func<PrepareStrategy>>();
        /// <summary>
        /// Registers the built-in strategies through the same Register methods that outside code
        /// uses.
        /// </summary>
        private static void Init()
        {
            // Must be set before the Register calls below: each of them calls Init while init is
            // false, so setting it afterwards would recurse without end.
            init = true;

            // GetPrepareStrategy walks keys in reverse enumeration order, which in practice is
            // insertion order here since nothing is removed, so these are tried Webgl first, then
            // Web, then Local.
            RegisterPrepareStrategy(PrepareStrategy_Local.Match, () =>  { return new PrepareStrategy_Local(); });
            RegisterPrepareStrategy(PrepareStrategy_Web.Match, () =>  { return new PrepareStrategy_Web(); });
            RegisterPrepareStrategy(PrepareStrategy_Webgl.Match, () =>  { return new PrepareStrategy_Webgl(); });

            // Registration order matters for load lookups because later entries are tested first,
            // so the 4.1 loaders and the _www loaders are checked before these.
            RegisterLoadStrategy(LoadStrategy_Project_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Project_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Scene_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Scene_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Material_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Material_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Mesh_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Mesh_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Texture_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Texture_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Texture_File_4_0.Match, (Uri uri) => { return new LoadStrategy_Texture_File_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_Animation_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_Animation_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_ProjectCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_ProjectCusDataTemplate_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_SceneCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_SceneCusDataTemplate_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_ObjectCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_ObjectCusDataTemplate_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_AnimationCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_AnimationCusDataTemplate_ES_4_0(uri); });
            RegisterLoadStrategy(LoadStrategy_TimelineCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new LoadStrategy_TimelineCusDataTemplate_ES_4_0(uri); });

            RegisterLoadStrategy(LoadStrategy_Project_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Project_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Scene_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Scene_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Material_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Material_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Mesh_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Mesh_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Texture_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Texture_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Texture_File_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Texture_File_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_Animation_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_Animation_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_ProjectCusDataTemplate_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_ProjectCusDataTemplate_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_SceneCusDataTemplate_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_SceneCusDataTemplate_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_ObjectCusDataTemplate_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_ObjectCusDataTemplate_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_AnimationCusDataTemplate_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_AnimationCusDataTemplate_ES_4_0_www(uri); });
            RegisterLoadStrategy(LoadStrategy_TimelineCusDataTemplate_ES_4_0_www.Match, (Uri uri) => { return new LoadStrategy_TimelineCusDataTemplate_ES_4_0_www(uri); });

            // Save factories receive resource.Uri, not the local Uri that GetLoadStrategy gives
            // load factories.
            RegisterSaveStrategy(SaveStrategy_Project_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Project_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Scene_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Scene_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Material_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Material_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Mesh_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Mesh_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Texture_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Texture_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Texture_File_4_0.Match, (Uri uri) => { return new SaveStrategy_Texture_File_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_Animation_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_Animation_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_ProjectCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_ProjectCusDataTemplate_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_SceneCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_SceneCusDataTemplate_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_ObjectCustomDataTemplate_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_ObjectCustomDataTemplate_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_AnimationCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_AnimationCusDataTemplate_ES_4_0(uri); });
            RegisterSaveStrategy(SaveStrategy_TimelineCusDataTemplate_ES_4_0.Match, (Uri uri) => { return new SaveStrategy_TimelineCusDataTemplate_ES_4_0(uri); });

            //4.1版本    
            RegisterLoadStrategy(LoadStrategy_Project_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Project_ES_4_1(uri); });
            // The 4.1 set has no Texture_File or _www entries, so a resource that only those
            // predicates accept is still served by the 4.0 strategies above.
            RegisterLoadStrategy(LoadStrategy_Scene_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Scene_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_Material_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Material_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_Mesh_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Mesh_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_Texture_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Texture_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_Animation_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_Animation_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_ProjectCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_ProjectCusDataTemplate_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_SceneCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_SceneCusDataTemplate_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_ObjectCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_ObjectCusDataTemplate_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_AnimationCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_AnimationCusDataTemplate_ES_4_1(uri); });
            RegisterLoadStrategy(LoadStrategy_TimelineCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new LoadStrategy_TimelineCusDataTemplate_ES_4_1(uri); });

            RegisterSaveStrategy(SaveStrategy_Project_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Project_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_Scene_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Scene_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_Material_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Material_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_Mesh_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Mesh_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_Texture_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Texture_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_Animation_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_Animation_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_ProjectCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_ProjectCusDataTemplate_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_SceneCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_SceneCusDataTemplate_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_ObjectCustomDataTemplate_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_ObjectCustomDataTemplate_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_AnimationCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_AnimationCusDataTemplate_ES_4_1(uri); });
            RegisterSaveStrategy(SaveStrategy_TimelineCusDataTemplate_ES_4_1.Match, (Uri uri) => { return new SaveStrategy_TimelineCusDataTemplate_ES_4_1(uri); });

        }

        static string GetScheme(IResourceNode resource)
        {
            return resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped);
        }

        /// <summary>
        /// A predicate that is already a key keeps its first factory; because Init registers the
        /// built-ins first, registering one of their Match methods again from outside does not
        /// replace the built-in.
        /// </summary>
        public static void RegisterLoadStrategy(Predicate<IResourceNode> condition, Func<Uri, ILoadStrategy> constructer)
        {
            if (!init) { Init(); }
            if (LoadStrategies.ContainsKey(condition)) return;

            LoadStrategies.Add(condition, constructer);
        }

        public static void RegisterSaveStrategy(Predicate<IResourceNode> condition, Func<Uri, ISaveStrategy> constructer)
        {
            if (!init) { Init(); }
            if (SaveStrategies.ContainsKey(condition)) return;

            SaveStrategies.Add(condition, constructer);
        }

        /// <summary>
        /// Uses the same duplicate rule as RegisterLoadStrategy; Init registers no delete
        /// strategies, so any in this map come from outside callers.
        /// </summary>
        public static void RegisterDeleteStrategy<T>(Predicate<IResourceNode> condition, Func<Uri, IDeleteStrategy> constructer)
        {
            if (!init) { Init(); }
            if (DeleteStrategies.ContainsKey(condition)) return;

            DeleteStrategies.Add(condition, constructer);
        }

        /// <summary>
        /// Uses the same duplicate rule as the other Register methods, for factories that take no
        /// Uri.
        /// </summary>
        public static void RegisterPrepareStrategy(Predicate<IResourceNode> condition, Func<PrepareStrategy> strategy)
        {
            if (!init) { Init(); }
            if (PrepareStrategies.ContainsKey(condition)) return;

            PrepareStrategies.Add(condition, strategy);
        }

        /// <summary>
        /// 获取资源加载策略。
        /// </summary>
        public static ILoadStrategy GetLoadStrategy(IResourceNode resource)
        {
            if (!init) { Init(); }

            // Walks in reverse enumeration order and returns on the first match, so the most
            // recently registered matching predicate wins; if both the 4.0 and 4.1 project
            // predicates accept a resource, the 4.1 loader is returned.
            foreach (var condition in LoadStrategies.Keys.Reverse())
            {
                if (condition(resource) == true)
                {
                    // The loader is built from resource.Info.localUri, while save and delete
                    // strategies are built from resource.Uri.
                    return LoadStrategies[condition](resource.Info.localUri);
                }
            }

            // No match yields null after a warning, so callers must check the result.
            Debug.LogWarning("Can not get load strategy , Uri : " + resource.Uri);
            return null;
        }

        /// <summary>
        /// 获取资源保存策略。
        /// </summary>
        public static ISaveStrategy GetSaveStrategy(IResourceNode resource)
        {
            if (!init) { Init(); }

            // Uses the same reverse, first-match walk as GetLoadStrategy.
            foreach (var condition in SaveStrategies.Keys.Reverse())
            {
                if (condition(resource) == true)
                {
                    return SaveStrategies[condition](resource.Uri);
                }
            }

            Debug.LogWarning("Can not get save strategy , Uri : " + resource.Uri);
            return null;
        }

        /// <summary>
        /// 获取资源删除策略。
        /// </summary>
        public static IDeleteStrategy GetDeleteStrategy(IResourceNode resource)
        {
            if (!init) { Init(); }

            IDeleteStrategy deleteStrategy = null;

            // Every key is passed to the callback with no early exit, so every matching factory is
            // called and the one visited last is kept; this walk is forward, not reversed as in
            // the other lookups.
            DeleteStrategies.Keys.ForEach(condition =>
            {
                if (condition(resource) == true)
                {
                    deleteStrategy = DeleteStrategies[condition](resource.Uri);
                }
            });

            if (deleteStrategy != null)
                return deleteStrategy;

            // With no match, a DefaultDeleteStrategy for resource.Uri is returned, so this lookup
            // never returns null.
            return new DefaultDeleteStrategy(resource.Uri);
        }

        /// <summary>
        /// 获取资源准备策略。
        /// </summary>
        public static PrepareStrategy GetPrepareStrategy(IResourceNode resource)
        {
            if (!init) { Init(); }

            PrepareStrategy prepareStrategy = null;

            // The null check makes the first match in reverse order win, as in the load lookup;
            // later keys are still visited, but their factories are not called.
            PrepareStrategies.Keys.Reverse().ForEach(condition =>
            {
                if (prepareStrategy == null && condition(resource) == true)
                {
                    prepareStrategy = PrepareStrategies[condition]();
                }
            });

            if (prepareStrategy != null)
                return prepareStrategy;

            Debug.LogWarning("Can not get prepare strategy , Uri : " + resource.Uri);

            return null;
        }
    }
}
