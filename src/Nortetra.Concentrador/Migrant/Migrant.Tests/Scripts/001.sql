create table if not exists migrant (id int unique);
