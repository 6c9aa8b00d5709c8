public enum EnumOrbiterUpdate { Update, LateUpdate, FixedUpdate }
