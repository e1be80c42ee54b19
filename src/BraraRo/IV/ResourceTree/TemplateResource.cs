/*
 * Defines resource nodes that hold a CustomDataTemplate, with one subclass for each template kind:
 * animation, object, project, scene and timeline. The subclasses share identical Load, Save and
 * Unload logic. Each fetches a strategy from ResourceStrategyFactory, keeps it in a field as an
 * in-flight marker and clears it in the completion callback. ProjectResource relies on the
 * concrete subclass to choose the file extension when it assigns a URI.
 */
namespace BraraRo.IV.ResourceTree
{
    using BraraRo.IV.ResourceTree.IO;
    using BraraRo.IV.RuntimeData;
    using BraraRo.IV.Common;

    /// <summary>
    /// A node counts as initialized while its template reference is set. Assigning the template
    /// does not raise Changed.
    /// </summary>
    public abstract class CustomDataTemplateResource : ResourceNode
    {
        protected CustomDataTemplate customdatatemplate;

        public virtual CustomDataTemplate CustomDataTemplate
        {
            get
            {
                return customdatatemplate;
            }
            set
            {
                customdatatemplate = value;
            }
        }
        public override bool Initialized
        {
            get { return customdatatemplate != null; }
        }
    }
    /// <summary>
    /// Animation templates; ProjectResource gives these nodes the sanimationtemplate extension when
    /// their URI is blank.
    /// </summary>
    public class AnimationCustomDataTemplateResource : CustomDataTemplateResource
    {

        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                // Returns if the template is already loaded or a load is in flight. Otherwise it
                // asks the factory for a strategy and does nothing when none is returned.
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    // Clears the in-flight marker before Loaded, so handlers can start another
                    // operation on this node.
                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            // A save needs a loaded template, and none of the three strategy fields may be in use.
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
        /// <summary>
        /// Only drops the reference, since a CustomDataTemplate is not a Unity object and nothing
        /// is destroyed.
        /// </summary>
        public override void Unload()
        {
            this.CustomDataTemplate = null;
        }
    }
    /// <summary>
    /// Object templates, with the same strategy flow; their blank URIs get the sobjecttemplate
    /// extension.
    /// </summary>
    public class ObjectCustomDataTemplateResource : CustomDataTemplateResource
    {
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    // The handler is attached before Load runs, so a strategy that completes
                    // synchronously still resets the field.
                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
        /// <summary>
        /// Clearing the template makes Initialized false, so a later Load fetches it again.
        /// </summary>
        public override void Unload()
        {
            this.CustomDataTemplate = null;
        }
    }

    /// <summary>
    /// Project templates, given the sprojcettemplate extension when ProjectResource fills in a
    /// blank URI.
    /// </summary>
    public class ProjectCustomDataTemplateResource : CustomDataTemplateResource
    {
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            // Returns silently when there is nothing to save or another strategy is still pending.
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
        public override void Unload()
        {
            this.CustomDataTemplate = null;
        }
    }
    /// <summary>
    /// Scene templates, given the sscenetemplate extension for blank URIs.
    /// </summary>
    public class SceneCustomDataTemplateResource : CustomDataTemplateResource
    {
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    // Resets the strategy field and then raises Loaded for this node.
                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
        public override void Unload()
        {
            this.CustomDataTemplate = null;
        }
    }
    /// <summary>
    /// Timeline templates, given the stimelinetemplate extension for blank URIs.
    /// </summary>
    public class TimelineCustomDataTemplateResource : CustomDataTemplateResource
    {
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            // The same guard as the other template kinds: a loaded template is required, and no
            // concurrent load, save or delete may be running.
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
        public override void Unload()
        {
            this.CustomDataTemplate = null;
        }
    }
}
