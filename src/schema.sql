CREATE TABLE role (
    id serial PRIMARY KEY,
    name text NOT NULL
);

CREATE TABLE "user" (
    id serial PRIMARY KEY,
    fullname text NOT NULL,
    birthday text NOT NULL,
    phonenumber text NOT NULL,
    address text NOT NULL,
    fk_role_id integer REFERENCES role (id) ON DELETE SET NULL
);
